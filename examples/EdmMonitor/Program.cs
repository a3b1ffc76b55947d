// 放電加工機の状態を読んで表示する例
//   使い方: EdmMonitor <IPアドレス> <ポート番号>
using System;
using ElraTor.EDM;

namespace EdmMonitor
{
    public class Program
    {
        public static int Main(String[] args)
        {
            CClient client = new CClient();

            // args is read without a length check, so fewer than two arguments throws
            // IndexOutOfRangeException, and a port that is not a whole number in uint range makes
            // uint.Parse throw before any connection is tried.
            if (!client.Connect(args[0], uint.Parse(args[1])))
            {
                Console.WriteLine("接続できません: {0} {1}", client.GetLastError(), client.GetLastErrString());
                // This nonzero value becomes the process exit code, while the path that lists the
                // programs ends with 0.
                return 1;
            }

            Console.WriteLine("制御状態: {0}", client.EdmCtrlStatus());
            UInt16 err = client.EdmGetError();
            Console.WriteLine("エラー: {0} {1} {2}", err, client.EdmGetErrType(err), client.EdmGetErrMsg(err));
            foreach (EnumAxisNo axis in new[] { EnumAxisNo.X, EnumAxisNo.Y, EnumAxisNo.Z })
            {
                CPosInfo pi = client.EdmGetPosInfo(axis);
                Console.WriteLine("{0}: {1} (小数点以下 {2} 桁)", pi.name, pi.pos, pi.dec);
            }
            Console.WriteLine("加工条件番号: {0}", client.EdmGetCondition().cond);
            Console.WriteLine("運転時間: {0}", client.EdmGetRunTime());
            CVersion ver = client.EdmGetVersion();
            Console.WriteLine("バージョン: {0} {1} {2}", ver.version0, ver.version1, ver.version2);

            CPrgInfoList list = client.PrgReadList(CClient.EDM_HDD);
            Console.WriteLine("{0} のプログラム: {1} 件", CClient.EDM_HDD, list.Count());
            for (int i = 0; i < list.Count(); i++)
            {
                CPrgInfo p = list.Get(i);
                // The printed year is year + 1900 and the printed month is mon + 1, with day
                // unchanged, so mon 0 prints as 01. D4 and D2 pad each part with leading zeros.
                Console.WriteLine("  {0} {1} {2} {3:D4}/{4:D2}/{5:D2}", p.path, p.kind, p.size, p.year + 1900, p.mon + 1, p.day);
            }

            client.Disconnect();
            return 0;
        }
    }
}
