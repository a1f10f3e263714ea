#!/usr/bin/env bash
# テスト用 POP3S サーバー (Debian の dovecot-pop3d, 127.0.0.1:10995, ユーザー alice / secret)
# usage: tests/pop3server.sh start|stop     (DIR: $WINALERT_POP3_DIR, 既定 /tmp/winalert-pop3)
set -eu
DIR=${WINALERT_POP3_DIR:-/tmp/winalert-pop3}

case "${1:-}" in
start)
	"$0" stop 2>/dev/null || true
	mkdir -p "$DIR" && chmod 755 "$DIR" && cd "$DIR"
	find . -mindepth 1 -maxdepth 1 ! -name 'ca.*' -exec rm -rf {} +
	mkdir run
	# テスト用CA(一度だけ作り、Mono に信頼させる)と localhost のサーバー証明書
	if ! openssl x509 -checkend 86400 -noout -in ca.crt >/dev/null 2>&1; then
		openssl req -x509 -newkey rsa:2048 -nodes -days 365 -subj "/CN=WinAlert Test CA $(date +%s)" \
			-keyout ca.key -out ca.crt 2>/dev/null
	fi
	cert-sync --quiet --user ca.crt
	openssl req -newkey rsa:2048 -nodes -subj "/CN=localhost" -keyout srv.key -out srv.csr 2>/dev/null
	printf 'subjectAltName=DNS:localhost\n' > srv.ext
	openssl x509 -req -in srv.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 30 \
		-extfile srv.ext -out srv.crt 2>/dev/null
	# ユーザーとメールボックス
	uid=$(id -u dovecot); gid=$(id -g dovecot)
	echo "alice:{PLAIN}secret:$uid:$gid::$DIR/mail/alice" > passwd
	mkdir -p mail/alice/Maildir/{cur,new,tmp}
	chown -R dovecot:dovecot mail
	cat > dovecot.conf <<CONF
protocols = pop3
listen = 127.0.0.1
base_dir = $DIR/run
state_dir = $DIR/run
log_path = $DIR/dovecot.log
ssl = required
ssl_cert = <$DIR/srv.crt
ssl_key = <$DIR/srv.key
disable_plaintext_auth = no
first_valid_uid = 1
mail_location = maildir:~/Maildir
passdb {
  driver = passwd-file
  args = $DIR/passwd
}
userdb {
  driver = passwd-file
  args = $DIR/passwd
}
service pop3-login {
  inet_listener pop3 {
    port = 0
  }
  inet_listener pop3s {
    port = 10995
    ssl = yes
  }
}
CONF
	dovecot -c dovecot.conf
	for i in $(seq 50); do
		(exec 3<>/dev/tcp/127.0.0.1/10995) 2>/dev/null && exit 0
		sleep 0.2
	done
	echo "dovecot did not start; see $DIR/dovecot.log" >&2
	exit 1
	;;
stop)
	[ -f "$DIR/dovecot.conf" ] && doveadm -c "$DIR/dovecot.conf" stop
	;;
*)
	echo "usage: $0 start|stop" >&2
	exit 2
	;;
esac
