-- Base GENERAL (bdgeneral): empleados y centros de costo que lee el envio de correos.
CREATE TABLE CENTROS_COSTOS (
    CODIGO_CENTRO_COSTO nvarchar(20) NOT NULL PRIMARY KEY,
    DESCRIPCION nvarchar(200)
);

CREATE TABLE EMPLEADOS (
    CEDULA nvarchar(20) NOT NULL PRIMARY KEY,
    NOMBRES nvarchar(100),
    APELLIDOS nvarchar(100),
    CODIGO_CENTRO_COSTO nvarchar(20)
);
