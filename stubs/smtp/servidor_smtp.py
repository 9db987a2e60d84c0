# Stand-in for the mail server, which no run here may call: an SMTP server on 127.0.0.1:587 with
# STARTTLS that accepts any login and keeps each message as a file in a Maildir.
# Usage: /usr/bin/python3 servidor_smtp.py MAILDIR CERT.pem KEY.pem
import os
import ssl
import sys
import threading

from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import SMTP, AuthResult

maildir, certificado, clave = sys.argv[1:4]
for carpeta in ("cur", "new", "tmp"):
    os.makedirs(os.path.join(maildir, carpeta), exist_ok=True)

contexto = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
contexto.minimum_version = ssl.TLSVersion.TLSv1
contexto.set_ciphers("DEFAULT:@SECLEVEL=0")
contexto.load_cert_chain(certificado, clave)

# The letters go out as one long HTML line, which the real server takes: so does this one.
SMTP.line_length_limit = 1 << 20
controlador = Controller(
    Mailbox(maildir), hostname="127.0.0.1", port=587,
    tls_context=contexto, require_starttls=True, auth_require_tls=True,
    authenticator=lambda servidor, sesion, sobre, mecanismo, datos: AuthResult(success=True))
controlador.start()
threading.Event().wait()
