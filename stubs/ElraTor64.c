/*
 * ElraTor64.c : 放電加工機クライアントライブラリ（ElraTor64.dll）の代替。
 * 本物のネイティブライブラリはここでは手に入らないため、src/CClientX64API.cs の DllImport 宣言と
 * CClient の呼び方だけから書いた。ElraTor64.targets が gcc でビルドし、ElraTor64.dll の名前で
 * 各プログラムの出力先に置く。通信相手は機械の代替 stubs/EdmMachine。
 *
 * 通信手順（テキスト、UTF-8、1 要求に 1 応答、欄はタブ区切り、行末は LF）
 *   要求: コマンド [TAB 引数]... LF
 *   応答: 結果コード [TAB 値] LF      0 は正常、負値は EnumErrCode（機械の拒否もそのまま返る）
 *   GET 項目名                       -> 0 TAB 値（空白区切りの数値、または文字列）
 *                                      項目名は状態ファイル stubs/machine.txt の名前（machine.1 など）
 *   START / HALT / STOP / RESET      NC の起動・一時停止・停止・リセット
 *   LSET 番号 値 ファイル / LGET 番号 ファイル / GSET 番号 値 / GGET 番号   補正値 -> 0 TAB 値
 *   TSET 工具 o1 o2 o3 o4 / TGET 工具                                    工具オフセット -> 0 TAB o1 o2 o3 o4
 *   DOOR 1|0 / MAGTURN 工具 / SCHUCK 1|0 / WCHUCK 1|0                  工具交換の制御（1 は開く）
 *   ADDDIR パス / DELALL パス / DEL パス / COPY 元 先 / MOVE 元 先 / SELMAIN パス / GETMAIN -> 0 TAB パス
 *   UPLOAD 先 名前 長さ LF の後に長さ分のファイル内容
 *   DOWNLOAD パス / LIST パス        -> 0 TAB 長さ LF の後に長さ分のデータ（ファイル内容 / 一覧）
 *   一覧は 1 行 1 項目: 種別 年-1900 月0-11 日 時 分 秒 サイズ 名前 パス（タブ区切り）
 */
#include <arpa/inet.h>
#include <errno.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <unistd.h>

enum { OK = 0, E_UNKNOWN = -1, E_INIT = -2, E_PARAM = -3, E_HANDLE = -4, E_UNCONN = -5, E_FILEIO = -10 };

// EnumErrCode の順のエラー文字列
static const char *g_msg[] = { "正常", "不明なエラー", "未初期化", "パラメータエラー", "ハンドル値不正",
	"未接続", "不正なパス指定", "パスが存在している", "パスが存在しない", "関数の戻り値が異常",
	"ファイルIOエラー", "放電加工機がEditモード中、メモリアクセスモード中、またはエラー中",
	"放電加工機が停止モードまたはNC禁止モード中", "NCが初期化モード中" };

typedef struct { int32_t pos, data; uint8_t dec, unit, kind; char name; } RM_EDM_POSINFO;
typedef struct { uint8_t e[6]; } RM_EDM_ALARM;
typedef struct { uint8_t e[16]; } RM_EDM_MSTATE;
typedef struct { uint32_t disp_cursor[8]; char disp_nc[256]; } RM_EDM_DISPNC;
typedef struct { uint16_t cond, on, off, ma, ip, sv, up, dn, ln; uint32_t step;
	uint16_t pl, v, hp, pp, c, l, s, lp, al, oc, ld, js, jm; } RM_EDM_CONDS;
typedef struct { char version0[16], version1[16], version2[16]; } RM_CNC_VERSION;
typedef struct { uint32_t hour, minute, second; } RM_TIME;
typedef struct { uint16_t kind, year, mon, day, hour, min, sec; uint32_t size; char name[64], path[260]; } RM_PRG_LIST;
typedef struct { uint16_t toolno; int32_t offset[4]; } RM_TOOL_OFFSET;

// 接続ハンドル（id はハンドル値、0 は空き）
typedef struct { long id; char ip[64]; unsigned port, ms; int fd; } Conn;
#define MAX_HANDLE 64
#define DEFAULT_MS 3000
static Conn g_conn[MAX_HANDLE];
static long g_nextid;
static int g_init;
static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
// 最後のエラーと応答行はスレッドごと（ファイナライザのスレッドが呼んでも上書きしない）
static __thread int t_err;
static __thread char t_line[8192];

static int fin(int rc) { t_err = rc; return rc; }
static int leave(int rc) { pthread_mutex_unlock(&g_lock); return fin(rc); }
static void put(char *buf, unsigned len, const char *s) { if (buf && len) snprintf(buf, len, "%s", s); }
static void drop(Conn *c) { if (c->fd >= 0) close(c->fd); c->fd = -1; }

// ロックを取り、初期化とハンドルを調べる。0 以外を返すときはロックを解放済み
static int enter(void *h, Conn **c)
{
	pthread_mutex_lock(&g_lock);
	*c = NULL;
	for (int i = 0; g_init && i < MAX_HANDLE; i++)
		if (g_conn[i].id && g_conn[i].id == (long)(intptr_t)h) *c = &g_conn[i];
	int rc = !g_init ? E_INIT : !*c ? E_HANDLE : OK;
	if (rc) pthread_mutex_unlock(&g_lock);
	return rc;
}

static void set_timeout(Conn *c)
{
	struct timeval tv = { c->ms / 1000, (c->ms % 1000) * 1000 };
	setsockopt(c->fd, SOL_SOCKET, SO_RCVTIMEO, &tv, sizeof tv);
	setsockopt(c->fd, SOL_SOCKET, SO_SNDTIMEO, &tv, sizeof tv);
}

static int send_all(int fd, const char *p, size_t n)
{
	for (ssize_t k; n; p += k, n -= k)
		if ((k = send(fd, p, n, MSG_NOSIGNAL)) <= 0) return -1;
	return 0;
}

static int recv_all(int fd, char *p, size_t n)
{
	for (ssize_t k; n; p += k, n -= k)
		if ((k = recv(fd, p, n, 0)) <= 0) return -1;
	return 0;
}

// 応答行を t_line に読む
static int recv_line(int fd)
{
	size_t n = 0;
	for (char ch;;) {
		if (recv(fd, &ch, 1, 0) != 1) return -1;
		if (ch == '\n') break;
		if (n < sizeof t_line - 1) t_line[n++] = ch;
	}
	t_line[n] = 0;
	return 0;
}

// タブで欄に分ける。最後の欄は残りすべて、足りない欄は空文字列
static int split(char *s, char **f, int max)
{
	int n = 0;
	for (int i = 0; i < max; i++) f[i] = "";
	while (n < max) {
		f[n++] = s;
		if (n == max || !(s = strchr(s, '\t'))) break;
		*s++ = 0;
	}
	return n;
}

// 空白区切りの数値を n 個読み、続きの位置を返す
static char *nums(char *s, long *v, int n)
{
	for (int i = 0; i < n; i++) v[i] = strtol(s, &s, 10);
	return s;
}

// 要求を送り、応答行を欄に分ける。body/blen は要求に続けて送るデータ、
// rbody は応答に続くデータ（長さは欄 1）の受け取り先。戻値は結果コード
static int ask(void *h, char **f, int max, const char *body, size_t blen, char **rbody, const char *fmt, ...)
{
	Conn *c;
	char req[4096];
	va_list ap;
	int rc = enter(h, &c);
	if (rc) return fin(rc);
	if (c->fd < 0) return leave(E_UNCONN);
	va_start(ap, fmt);
	int n = vsnprintf(req, sizeof req - 1, fmt, ap);
	va_end(ap);
	if (n > (int)sizeof req - 2) n = sizeof req - 2;
	req[n++] = '\n';
	// 送れない・応答がない（タイムアウト）・切られたときは接続を閉じる
	if (send_all(c->fd, req, n) || (blen && send_all(c->fd, body, blen)) || recv_line(c->fd)) {
		drop(c);
		return leave(E_UNCONN);
	}
	int k = split(t_line, f, max);
	rc = atoi(f[0]);
	if (rc == OK && rbody) {
		size_t len = k > 1 ? strtoul(f[1], NULL, 10) : 0;
		*rbody = malloc(len + 1);
		if (!*rbody || recv_all(c->fd, *rbody, len)) {
			free(*rbody);
			drop(c);
			return leave(E_UNCONN);
		}
		(*rbody)[len] = 0;
	}
	return leave(rc);
}

// 状態の項目を読み、先頭から n 個の数値を v に入れる
static int get(void *h, long *v, int n, const char *key)
{
	char *f[2];
	int rc = ask(h, f, 2, NULL, 0, NULL, "GET\t%s", key);
	if (rc == OK) nums(f[1], v, n);
	return rc;
}

// 状態の項目を文字列で読む
static int get_text(void *h, char *buf, unsigned len, const char *key)
{
	char *f[2];
	int rc = ask(h, f, 2, NULL, 0, NULL, "GET\t%s", key);
	if (rc == OK) put(buf, len, f[1]);
	return rc;
}

int RmLibraryInit(void)
{
	pthread_mutex_lock(&g_lock);
	g_init++;
	return leave(OK);
}

int RmLibraryDeinit(void)
{
	pthread_mutex_lock(&g_lock);
	if (!g_init) return leave(E_INIT);
	if (--g_init == 0) {
		for (int i = 0; i < MAX_HANDLE; i++) drop(&g_conn[i]);
		memset(g_conn, 0, sizeof g_conn);
	}
	return leave(OK);
}

int RmGetLastError(void) { return g_init ? t_err : E_INIT; }

int RmGetLastErrString(char *buf, unsigned len)
{
	int rc = RmGetLastError();
	put(buf, len, rc <= 0 && -rc < (int)(sizeof g_msg / sizeof g_msg[0]) ? g_msg[-rc] : g_msg[1]);
	return OK;
}

int RmCreateHandle(const char *ip, unsigned port, void **handle)
{
	pthread_mutex_lock(&g_lock);
	if (!g_init) return leave(E_INIT);
	if (!ip || !*ip || strlen(ip) >= sizeof g_conn[0].ip || !port) return leave(E_PARAM);
	for (int i = 0; i < MAX_HANDLE; i++) {
		Conn *c = &g_conn[i];
		if (c->id) continue;
		c->id = ++g_nextid;
		strcpy(c->ip, ip);
		c->port = port;
		c->ms = DEFAULT_MS;
		c->fd = -1;
		*handle = (void *)(intptr_t)c->id;
		return leave(OK);
	}
	return leave(E_UNKNOWN);
}

int RmDeleteHandle(void *h)
{
	Conn *c;
	int rc = enter(h, &c);
	if (rc) return fin(rc);
	drop(c);
	c->id = 0;
	return leave(OK);
}

int RmSetTimeout(void *h, unsigned ms)
{
	Conn *c;
	int rc = enter(h, &c);
	if (rc) return fin(rc);
	c->ms = ms;
	if (c->fd >= 0) set_timeout(c);
	return leave(OK);
}

int RmConnect(void *h)
{
	Conn *c;
	struct sockaddr_in a = { .sin_family = AF_INET };
	int rc = enter(h, &c);
	if (rc) return fin(rc);
	drop(c);
	a.sin_port = htons((uint16_t)c->port);
	c->fd = socket(AF_INET, SOCK_STREAM, 0);
	set_timeout(c);
	if (inet_pton(AF_INET, c->ip, &a.sin_addr) != 1 || connect(c->fd, (struct sockaddr *)&a, sizeof a)) {
		drop(c);
		return leave(E_UNCONN);
	}
	return leave(OK);
}

int RmDisconnect(void *h)
{
	Conn *c;
	int rc = enter(h, &c);
	if (rc) return fin(rc);
	drop(c);
	return leave(OK);
}

int RmIsConnected(void *h, int *conn)
{
	Conn *c;
	char ch;
	int rc = enter(h, &c);
	if (rc) return fin(rc);
	// 機械が閉じた接続は読むと 0 が返る
	ssize_t k = c->fd < 0 ? 0 : recv(c->fd, &ch, 1, MSG_PEEK | MSG_DONTWAIT);
	if (k == 0 || (k < 0 && errno != EAGAIN && errno != EWOULDBLOCK)) drop(c);
	*conn = c->fd >= 0;
	return leave(OK);
}

// 数値 1 つを返す読込関数
#define GET_ONE(func, type, key) \
	int func(void *h, type *out) { long v; int rc = get(h, &v, 1, key); if (rc == OK) *out = (type)v; return rc; }
GET_ONE(RmEdmCtrlStatus, uint16_t, "status")
GET_ONE(RmEdmGetError, uint16_t, "error")
GET_ONE(RmEdmGetComment, uint16_t, "comment")
GET_ONE(RmEdmGetCoordSys, uint16_t, "coordsys")
GET_ONE(RmEdmGetAbsInc, uint16_t, "absinc")
GET_ONE(RmEdmGetRunTime, uint32_t, "runtime")
GET_ONE(RmEdmGetCndTime, uint32_t, "cndtime")
GET_ONE(RmEdmGetCutTime, uint32_t, "cuttime")
GET_ONE(RmEdmGetG04Time, uint32_t, "g04time")
GET_ONE(RmEdmGetG85Time, uint32_t, "g85time")
GET_ONE(RmEdmGetQscNestCnt, uint32_t, "qscnest")
GET_ONE(RmEdmGetM98LoopCnt, uint32_t, "m98loop")
GET_ONE(RmEdmGetM98CurrCnt, uint32_t, "m98curr")
GET_ONE(RmEdmGetToolNo, uint32_t, "toolno")
GET_ONE(RmEdmGetPowerIn, uint32_t, "powerin")
GET_ONE(RmEdmGetVoltage, int32_t, "voltage")
GET_ONE(RmEdmGetCurrent, int32_t, "current")
GET_ONE(RmEdmStatFrontDoor, uint16_t, "ctrlstate")
GET_ONE(RmEdmStatSpindleChuck, uint16_t, "spindlechuck")
GET_ONE(RmEdmStatMagaginTurn, uint16_t, "magturn")
GET_ONE(RmEdmStatMagaginExistTool, uint16_t, "magexist")
GET_ONE(RmEdmStatMagaginCurToolNo, uint16_t, "magtool")
GET_ONE(RmEdmStatSpindleExistTool, uint16_t, "spindleexist")
GET_ONE(RmEdmStatWorkbenExistPiece, uint16_t, "workpiece")
GET_ONE(RmEdmStatReqExchangeTool, uint16_t, "reqexchange")

int RmEdmGetErrMsg(void *h, uint16_t no, char *buf, unsigned len)
{
	char key[32];
	snprintf(key, sizeof key, "errmsg.%u", no);
	return get_text(h, buf, len, key);
}

int RmEdmGetComMsg(void *h, uint16_t no, char *buf, unsigned len)
{
	char key[32];
	snprintf(key, sizeof key, "commsg.%u", no);
	return get_text(h, buf, len, key);
}

int RmEdmGetMachine(void *h, uint16_t axis, int32_t *pos)
{
	char key[32];
	long v;
	snprintf(key, sizeof key, "machine.%u", axis);
	int rc = get(h, &v, 1, key);
	if (rc == OK) *pos = (int32_t)v;
	return rc;
}

int RmEdmGetPosition(void *h, uint16_t axis, uint16_t coord, int32_t *pos)
{
	char key[32];
	long v;
	snprintf(key, sizeof key, "position.%u.%u", coord, axis);
	int rc = get(h, &v, 1, key);
	if (rc == OK) *pos = (int32_t)v;
	return rc;
}

int RmEdmGetPosInfo(void *h, uint16_t axis, RM_EDM_POSINFO *info)
{
	char key[32], *f[2];
	long v[5];
	snprintf(key, sizeof key, "posinfo.%u", axis);
	int rc = ask(h, f, 2, NULL, 0, NULL, "GET\t%s", key);
	if (rc != OK) return rc;
	char *rest = nums(f[1], v, 5);
	info->pos = (int32_t)v[0];
	info->data = (int32_t)v[1];
	info->dec = (uint8_t)v[2];
	info->unit = (uint8_t)v[3];
	info->kind = (uint8_t)v[4];
	info->name = rest[0] ? rest[1] : 0;
	return rc;
}

int RmEdmGetAlarm(void *h, RM_EDM_ALARM *alarm)
{
	long v[6];
	int rc = get(h, v, 6, "alarm");
	for (int i = 0; rc == OK && i < 6; i++) alarm->e[i] = (uint8_t)v[i];
	return rc;
}

int RmEdmGetMState(void *h, RM_EDM_MSTATE *mstate)
{
	long v[16];
	int rc = get(h, v, 16, "mstate");
	for (int i = 0; rc == OK && i < 16; i++) mstate->e[i] = (uint8_t)v[i];
	return rc;
}

int RmEdmGetDispNc(void *h, RM_EDM_DISPNC *dispnc)
{
	char *f[2];
	long v[8];
	int rc = ask(h, f, 2, NULL, 0, NULL, "GET\tdispnc");
	if (rc != OK) return rc;
	char *rest = nums(f[1], v, 8);
	for (int i = 0; i < 8; i++) dispnc->disp_cursor[i] = (uint32_t)v[i];
	put(dispnc->disp_nc, sizeof dispnc->disp_nc, rest[0] ? rest + 1 : rest);
	return rc;
}

int RmEdmGetCondition(void *h, RM_EDM_CONDS *c)
{
	long v[23];
	int rc = get(h, v, 23, "condition");
	if (rc != OK) return rc;
	uint16_t *a[] = { &c->cond, &c->on, &c->off, &c->ma, &c->ip, &c->sv, &c->up, &c->dn, &c->ln, NULL, &c->pl,
		&c->v, &c->hp, &c->pp, &c->c, &c->l, &c->s, &c->lp, &c->al, &c->oc, &c->ld, &c->js, &c->jm };
	for (int i = 0; i < 23; i++)
		if (a[i]) *a[i] = (uint16_t)v[i];
	c->step = (uint32_t)v[9];
	return rc;
}

int RmEdmGetVersion(void *h, RM_CNC_VERSION *ver)
{
	char *f[2];
	int rc = ask(h, f, 2, NULL, 0, NULL, "GET\tversion");
	if (rc == OK) sscanf(f[1], "%15s %15s %15s", ver->version0, ver->version1, ver->version2);
	return rc;
}

int RmEdmSetLocalHosei(void *h, unsigned hosei, int val, const char *fnid)
{
	char *f[1];
	return ask(h, f, 1, NULL, 0, NULL, "LSET\t%u\t%d\t%s", hosei, val, fnid);
}

int RmEdmGetLocalHosei(void *h, unsigned hosei, int *val, const char *fnid)
{
	char *f[2];
	int rc = ask(h, f, 2, NULL, 0, NULL, "LGET\t%u\t%s", hosei, fnid);
	if (rc == OK) *val = atoi(f[1]);
	return rc;
}

int RmEdmSetGlobalHosei(void *h, unsigned hosei, int val)
{
	char *f[1];
	return ask(h, f, 1, NULL, 0, NULL, "GSET\t%u\t%d", hosei, val);
}

int RmEdmGetGlobalHosei(void *h, unsigned hosei, int *val)
{
	char *f[2];
	int rc = ask(h, f, 2, NULL, 0, NULL, "GGET\t%u", hosei);
	if (rc == OK) *val = atoi(f[1]);
	return rc;
}

// 結果コードだけを返す要求（引数なし・パス 1 つ・整数 1 つ）
#define REQUEST(func, cmd) \
	int func(void *h) { char *f[1]; return ask(h, f, 1, NULL, 0, NULL, cmd); }
#define REQUEST_PATH(func, cmd) \
	int func(void *h, const char *path) { char *f[1]; return ask(h, f, 1, NULL, 0, NULL, cmd "\t%s", path); }
#define REQUEST_INT(func, cmd) \
	int func(void *h, int v) { char *f[1]; return ask(h, f, 1, NULL, 0, NULL, cmd "\t%d", v); }
REQUEST(RmEdmReqNcStart, "START")
REQUEST(RmEdmReqNcHalt, "HALT")
REQUEST(RmEdmReqNcStop, "STOP")
REQUEST(RmEdmReqNcReset, "RESET")
REQUEST_PATH(RmPrgAddDir, "ADDDIR")
REQUEST_PATH(RmPrgDelAll, "DELALL")
REQUEST_PATH(RmPrgDel, "DEL")
REQUEST_PATH(RmPrgSetSelMain, "SELMAIN")
REQUEST_INT(RmEdmCtrlFrontDoor, "DOOR")
REQUEST_INT(RmEdmCtrlSpindleChuck, "SCHUCK")
REQUEST_INT(RmEdmCtrlWorkbenChunk, "WCHUCK")
REQUEST_INT(RmEdmCtrlMagaginTurn, "MAGTURN")

int RmPrgCopy(void *h, const char *src, const char *dest)
{
	char *f[1];
	return ask(h, f, 1, NULL, 0, NULL, "COPY\t%s\t%s", src, dest);
}

int RmPrgMove(void *h, const char *src, const char *dest)
{
	char *f[1];
	return ask(h, f, 1, NULL, 0, NULL, "MOVE\t%s\t%s", src, dest);
}

int RmPrgUpload(void *h, const char *dest, const char *local)
{
	char *f[1], *data = NULL;
	long len = -1;
	FILE *fp = fopen(local, "rb");
	if (fp && fseek(fp, 0, SEEK_END) == 0 && (len = ftell(fp)) >= 0 && fseek(fp, 0, SEEK_SET) == 0
		&& (data = malloc(len + 1)) && fread(data, 1, len, fp) != (size_t)len) len = -1;
	if (fp) fclose(fp);
	if (!fp || len < 0 || !data) {
		free(data);
		return fin(E_FILEIO);
	}
	// 機械には PC 側のファイル名も送る（転送先がフォルダならその名前で置かれる）
	const char *name = local;
	for (const char *p = local; *p; p++)
		if (*p == '/' || *p == '\\') name = p + 1;
	int rc = ask(h, f, 1, data, len, NULL, "UPLOAD\t%s\t%s\t%ld", dest, name, len);
	free(data);
	return rc;
}

int RmPrgDownload(void *h, const char *dest, const char *local)
{
	char *f[2], *data = NULL;
	int rc = ask(h, f, 2, NULL, 0, &data, "DOWNLOAD\t%s", dest);
	if (rc != OK) return rc;
	size_t len = strtoul(f[1], NULL, 10);
	FILE *fp = fopen(local, "wb");
	if (!fp || fwrite(data, 1, len, fp) != len) rc = E_FILEIO;
	if (fp && fclose(fp)) rc = E_FILEIO;
	free(data);
	return fin(rc);
}

int RmPrgReadList(void *h, const char *path, uint32_t *num, RM_PRG_LIST *list)
{
	char *f[2], *body = NULL, *save, *e[10];
	uint32_t n = 0;
	int rc = ask(h, f, 2, NULL, 0, &body, "LIST\t%s", path);
	if (rc != OK) return rc;
	// list が NULL なら件数だけ、あれば num 件まで埋める
	for (char *ln = strtok_r(body, "\n", &save); ln && (!list || n < *num); ln = strtok_r(NULL, "\n", &save), n++) {
		if (!list) continue;
		RM_PRG_LIST *p = &list[n];
		split(ln, e, 10);
		p->kind = atoi(e[0]);
		p->year = atoi(e[1]);
		p->mon = atoi(e[2]);
		p->day = atoi(e[3]);
		p->hour = atoi(e[4]);
		p->min = atoi(e[5]);
		p->sec = atoi(e[6]);
		p->size = strtoul(e[7], NULL, 10);
		put(p->name, sizeof p->name, e[8]);
		put(p->path, sizeof p->path, e[9]);
	}
	*num = n;
	free(body);
	return rc;
}

int RmPrgGetSelMain(void *h, char *buf, unsigned len)
{
	char *f[2];
	int rc = ask(h, f, 2, NULL, 0, NULL, "GETMAIN");
	if (rc == OK) put(buf, len, f[1]);
	return rc;
}

int RmSetToolOffset(void *h, RM_TOOL_OFFSET tofs)
{
	char *f[1];
	return ask(h, f, 1, NULL, 0, NULL, "TSET\t%u\t%d %d %d %d", tofs.toolno,
		tofs.offset[0], tofs.offset[1], tofs.offset[2], tofs.offset[3]);
}

int RmGetToolOffset(void *h, RM_TOOL_OFFSET *tofs)
{
	char *f[2];
	long v[4];
	int rc = ask(h, f, 2, NULL, 0, NULL, "TGET\t%u", tofs->toolno);
	if (rc != OK) return rc;
	nums(f[1], v, 4);
	for (int i = 0; i < 4; i++) tofs->offset[i] = (int32_t)v[i];
	return rc;
}

// 経過時間（秒）を時・分・秒に分ける
void timer2time(unsigned long long time, RM_TIME *t)
{
	t->hour = (uint32_t)(time / 3600);
	t->minute = (uint32_t)(time / 60 % 60);
	t->second = (uint32_t)(time % 60);
}

void timer2text(unsigned long long time, char *buf, unsigned len)
{
	char s[64];
	snprintf(s, sizeof s, "%04llu:%02llu:%02llu", time / 3600, time / 60 % 60, time % 60);
	put(buf, len, s);
}
