#!/usr/bin/env bash
# Compila y arranca los dos programas: el servicio web (ws_invinicial) y el sitio web
# (InventarioInicial.Web) en fastcgi-mono-server4 detras de nginx, con PostgreSQL para la base
# de cajas, bases nuevas del sustituto de SQL Server y el servidor de correo sustituto.
# Se puede ejecutar de nuevo: detiene lo que arranco antes.
set -euo pipefail
raiz=$(cd "$(dirname "$0")" && pwd)
cd "$raiz"
ws=$raiz/ws_invinicial
web=$raiz/InventarioInicial/Web
mkdir -p run

# Detener el arranque anterior
if [ -f run/nginx.pid ]; then nginx -p "$raiz/" -c host/nginx.conf -s stop 2>/dev/null || true; fi
for proceso in fastcgi smtp; do
    if [ -f run/$proceso.pid ]; then
        pid=$(cat run/$proceso.pid)
        kill "$pid" 2>/dev/null || true
        while kill -0 "$pid" 2>/dev/null; do sleep 0.2; done
        rm -f run/$proceso.pid
    fi
done

dotnet build InventarioInicial.slnx -nologo -v q

# PostgreSQL: la base de cajas que nombra ConPosgrest
pg_ctlcluster 15 main status >/dev/null || pg_ctlcluster 15 main start
su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname='cajas'\"" | grep -q 1 \
    || su postgres -c "psql -qc \"CREATE ROLE cajas LOGIN PASSWORD 'cajas'\""
su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname='cajas'\"" | grep -q 1 \
    || su postgres -c "createdb -O cajas cajas"

# Bases nuevas del sustituto de SQL Server, con el esquema de db/
rm -f "$ws"/App_Data/*.db
for base in INVINICIAL GESTION TRANSPORTE GENERAL; do
    touch "$ws/App_Data/$base.db"
    if [ -f "db/$base.sql" ]; then sqlite3 "$ws/App_Data/$base.db" < "db/$base.sql"; fi
done

# Servidor de correo sustituto en 127.0.0.1:587, con un certificado para localhost en que Mono confia
if [ ! -f run/smtp-cert.pem ]; then
    openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/O=InventarioInicial SMTP $(date +%s%N)/CN=localhost" \
        -addext "subjectAltName=DNS:localhost,IP:127.0.0.1" \
        -keyout run/smtp-clave.pem -out run/smtp-cert.pem 2>/dev/null
    cert-sync --user run/smtp-cert.pem >/dev/null
fi
rm -rf run/correo
setsid /usr/bin/python3 stubs/smtp/servidor_smtp.py run/correo run/smtp-cert.pem run/smtp-clave.pem \
    > run/smtp.log 2>&1 < /dev/null & echo $! > run/smtp.pid

# Servidor ASP.NET y nginx delante
MONO_IOMAP=all setsid fastcgi-mono-server4 /applications=/ws_invinicial:"$ws",/InventarioInicial.Web:"$web" \
    /socket=tcp:127.0.0.1:9001 > run/fastcgi.log 2>&1 < /dev/null & echo $! > run/fastcgi.pid
nginx -p "$raiz/" -c host/nginx.conf

servicio=http://127.0.0.1:8080/ws_invinicial/Service1.asmx
sitio=http://127.0.0.1:8080/InventarioInicial.Web/reporte/ReporteSol.aspx
for intento in $(seq 120); do
    curl -sf -o /dev/null "$servicio" && curl -sf -o /dev/null "$sitio" && break
    sleep 1
done
curl -sf -o /dev/null "$servicio"
echo "Servicio web: $servicio"
echo "Sitio web:    $sitio?solicitud=N&reporte=1..8"
