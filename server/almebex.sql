-- The office tables that the app reads and writes (Database.cs). Columns that the office fills
-- and the app only reads are NOT NULL with a default, so rows entered with only their own
-- columns import.

CREATE TABLE IF NOT EXISTS CONFIGURACION (
    r_s VARCHAR(100) NOT NULL DEFAULT '',
    n_c VARCHAR(100) NOT NULL DEFAULT '',
    domicilio VARCHAR(100) NOT NULL DEFAULT '',
    c_p INT NOT NULL DEFAULT 0,
    localidad VARCHAR(100) NOT NULL DEFAULT '',
    provincia VARCHAR(100) NOT NULL DEFAULT '',
    telefono VARCHAR(20) NOT NULL DEFAULT '',
    email VARCHAR(100) NOT NULL DEFAULT '',
    cif VARCHAR(20) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS IVA (
    t_iva INT NOT NULL DEFAULT 0,
    iva DOUBLE NOT NULL DEFAULT 0,
    rec DOUBLE NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS CLIENTE (
    id INT NOT NULL DEFAULT 0,
    codigo INT NOT NULL DEFAULT 0,
    razon_social VARCHAR(100) NOT NULL DEFAULT '',
    n_comercial VARCHAR(100) NOT NULL DEFAULT '',
    domicilio VARCHAR(100) NOT NULL DEFAULT '',
    localidad VARCHAR(100) NOT NULL DEFAULT '',
    provincia VARCHAR(100) NOT NULL DEFAULT '',
    c_p VARCHAR(10) NOT NULL DEFAULT '',
    cif VARCHAR(20) NOT NULL DEFAULT '',
    telefono VARCHAR(20) NOT NULL DEFAULT '',
    iban VARCHAR(34) NOT NULL DEFAULT '',
    email VARCHAR(100) NOT NULL DEFAULT '',
    f_p VARCHAR(20) NOT NULL DEFAULT '',
    agente INT NOT NULL DEFAULT 0,
    tarifa INT NOT NULL DEFAULT 1,
    descuento DOUBLE NOT NULL DEFAULT 0,
    t_iva INT NOT NULL DEFAULT 1,
    lon DOUBLE NOT NULL DEFAULT 0,
    lat DOUBLE NOT NULL DEFAULT 0,
    envio VARCHAR(1) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS ARTICULO (
    codigo VARCHAR(30) NOT NULL DEFAULT '',
    descripcion VARCHAR(100) NOT NULL DEFAULT '',
    p_v_1 DOUBLE NOT NULL DEFAULT 0,
    p_v_2 DOUBLE NOT NULL DEFAULT 0,
    p_v_3 DOUBLE NOT NULL DEFAULT 0,
    t_iva INT NOT NULL DEFAULT 1,
    agente INT NOT NULL DEFAULT 0,
    envio VARCHAR(1) NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS ARTI_MASCODI (
    codigo VARCHAR(30) NOT NULL DEFAULT '',
    codigo_barra VARCHAR(30) NOT NULL DEFAULT '',
    agente INT NOT NULL DEFAULT 0,
    envio VARCHAR(1) NOT NULL DEFAULT ''
);

-- Office invoices to collect.
CREATE TABLE IF NOT EXISTS DOCUMENTO (
    numero VARCHAR(20) NOT NULL DEFAULT '',
    fecha DATE NOT NULL DEFAULT '2000-01-01',
    nomcli VARCHAR(100) NOT NULL DEFAULT '',
    importet DOUBLE NOT NULL DEFAULT 0,
    impcobrado DOUBLE NOT NULL DEFAULT 0
);

-- Delivery notes sent from the phone; the office confirms one by setting envio to 'V'.
CREATE TABLE IF NOT EXISTS OPERACIONES (
    numero VARCHAR(20) NOT NULL DEFAULT '',
    fecha DATE,
    codigo INT,
    binario LONGTEXT,
    envio VARCHAR(1) NOT NULL DEFAULT '',
    agente INT NOT NULL DEFAULT 0
);

-- Lines of the delivery notes.
CREATE TABLE IF NOT EXISTS MOVIMIENTOS (
    numero VARCHAR(20),
    codigoart VARCHAR(30),
    dto DOUBLE,
    precio DOUBLE,
    cantidad DOUBLE,
    descripcion VARCHAR(200)
);

CREATE TABLE IF NOT EXISTS CAJA (
    id INT,
    fecha DATE,
    tipo INT,
    concepto VARCHAR(200),
    importe DOUBLE,
    agente INT,
    cierre INT,
    iddocumento INT,
    numdoc VARCHAR(20)
);

-- The office's company data and VAT types, which Configuracion imports on its first save; loaded
-- only into empty tables, so running server/start again changes nothing.
INSERT INTO CONFIGURACION (r_s, n_c, domicilio, c_p, localidad, provincia, telefono, email, cif)
    SELECT 'Mi Empresa SL', 'Mi Empresa', 'Calle Mayor 1', 28001, 'Madrid', 'Madrid', '910000000', 'oficina@miempresa.es', 'B00000000'
    FROM DUAL WHERE NOT EXISTS (SELECT * FROM CONFIGURACION);
INSERT INTO IVA (t_iva, iva, rec)
    SELECT * FROM (SELECT 1, 21, 5.2 UNION ALL SELECT 2, 10, 1.4 UNION ALL SELECT 3, 4, 0.5) AS tipos
    WHERE NOT EXISTS (SELECT * FROM IVA);
