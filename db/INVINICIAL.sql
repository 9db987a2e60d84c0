-- Base INVINICIAL: las tablas que nombra el SQL del servicio y de la logica de negocios.
CREATE TABLE II_SOLICITUD_INVENTARIO_INICIAL (
    sii_codigo bigint NOT NULL PRIMARY KEY,
    sii_nombre_anterior nvarchar(200),
    sii_nombre_nuevo nvarchar(200),
    sii_fecha_inventario_inicia datetime,
    sii_observacion_solicitud ntext,
    sii_coordinador_asignado nvarchar(50),
    sii_fecha_modificacion datetime
);

CREATE TABLE II_SOLICITUD_INVENTARIO_INICIAL_ARCHIVO (
    sar_codigo_solicitud bigint NOT NULL,
    sar_secuencia int NOT NULL,
    sar_nombre_archivo nvarchar(200),
    sar_extencion nvarchar(20),
    sar_ubicacion ntext,
    sar_archivo_cadena ntext,
    PRIMARY KEY (sar_codigo_solicitud, sar_secuencia)
);

CREATE TABLE II_USUARIOS (
    usu_usuario nvarchar(50) NOT NULL PRIMARY KEY,
    usu_nombre_usuario nvarchar(200),
    usu_tipo nvarchar(50),
    usu_cedula nvarchar(20)
);

CREATE TABLE II_USUARIOS_CORREOS (
    usc_usuario nvarchar(50) NOT NULL,
    usc_correo nvarchar(200) NOT NULL,
    PRIMARY KEY (usc_usuario, usc_correo)
);
