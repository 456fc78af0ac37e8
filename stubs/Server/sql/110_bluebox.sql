-- Stand-in for the ERP back end that cannot be had: PELREVO's blue boxes and the scans of every
-- scanning screen (stock locations, machines, products, stock-out types, blue boxes, scans). Runs
-- after schema.sql and seed.sql; the later PELREVO files may add rows to these tables.
-- Ids: locations d0..., machines d1..., products d2..., stock-out types d3..., scans d4...

CREATE TABLE pv_location (
    id   TEXT PRIMARY KEY,
    code TEXT NOT NULL UNIQUE,
    name TEXT NOT NULL
);

-- kind: one letter; MachineGetByFilterAndBarcode's filter lists the kinds it accepts ("B" wrappers).
CREATE TABLE pv_machine (
    id      TEXT PRIMARY KEY,
    barcode TEXT NOT NULL UNIQUE,
    name    TEXT NOT NULL,
    kind    TEXT NOT NULL
);

CREATE TABLE pv_product (
    id            TEXT PRIMARY KEY,
    internal_code TEXT NOT NULL UNIQUE,
    name          TEXT NOT NULL
);

CREATE TABLE pv_stockout_type (
    id   TEXT PRIMARY KEY,
    name TEXT NOT NULL,
    sort INTEGER NOT NULL DEFAULT 0
);

-- state: 'N' not in stock (from the Ruggli line, or back from a wrapper), 'S' in stock at location_id,
-- 'T' in stock at the wrappers, 'W' on the wrapper machine_id, 'O' unstocked (stockout_type_id).
CREATE TABLE pv_blue_box (
    code             TEXT PRIMARY KEY,
    product_id       TEXT NOT NULL REFERENCES pv_product(id),
    quantity         REAL NOT NULL,
    state            TEXT NOT NULL,
    location_id      TEXT REFERENCES pv_location(id),
    machine_id       TEXT REFERENCES pv_machine(id),
    stockout_type_id TEXT REFERENCES pv_stockout_type(id)
);

-- Every scan that ProcessScanCode got (stubs/Server/PelrevoScans.cs): status 'P', 'F' or 'E' (then
-- status_text holds the error code), and data the scan's JSON as processing left it.
CREATE TABLE pv_scan (
    id          TEXT PRIMARY KEY,
    batch_id    TEXT NOT NULL,
    type        TEXT NOT NULL,
    raw_code    TEXT,
    raw_code2   TEXT,
    user_id     TEXT REFERENCES pv_user(id),
    scanned_at  TEXT NOT NULL,
    status      TEXT NOT NULL,
    status_text TEXT,
    data        TEXT NOT NULL
);

INSERT INTO pv_location (id, code, name) VALUES
    ('d0000000-0000-0000-0000-000000000001', 'L001', 'Stock A1'),
    ('d0000000-0000-0000-0000-000000000002', 'L002', 'Stock A2'),
    ('d0000000-0000-0000-0000-000000000003', 'L003', 'Stock B1');

INSERT INTO pv_machine (id, barcode, name, kind) VALUES
    ('d1000000-0000-0000-0000-000000000001', 'W01', 'Wrapper 1', 'B'),
    ('d1000000-0000-0000-0000-000000000002', 'W02', 'Wrapper 2', 'B');

INSERT INTO pv_product (id, internal_code, name) VALUES
    ('d2000000-0000-0000-0000-000000000001', 'P100', 'Fibre 1.7 dtex white'),
    ('d2000000-0000-0000-0000-000000000002', 'P200', 'Fibre 3.3 dtex black');

INSERT INTO pv_stockout_type (id, name, sort) VALUES
    ('d3000000-0000-0000-0000-000000000001', 'Sale', 1),
    ('d3000000-0000-0000-0000-000000000002', 'Scrap', 2),
    ('d3000000-0000-0000-0000-000000000003', 'Quality sample', 3);

INSERT INTO pv_blue_box (code, product_id, quantity, state, location_id, machine_id) VALUES
    ('BB0001', 'd2000000-0000-0000-0000-000000000001', 250, 'N', NULL, NULL),
    ('BB0002', 'd2000000-0000-0000-0000-000000000001', 250, 'N', NULL, NULL),
    ('BB0003', 'd2000000-0000-0000-0000-000000000002', 240, 'N', NULL, NULL),
    ('BB0004', 'd2000000-0000-0000-0000-000000000001', 250, 'S', 'd0000000-0000-0000-0000-000000000001', NULL),
    ('BB0005', 'd2000000-0000-0000-0000-000000000001', 250, 'S', 'd0000000-0000-0000-0000-000000000001', NULL),
    ('BB0006', 'd2000000-0000-0000-0000-000000000002', 240, 'S', 'd0000000-0000-0000-0000-000000000002', NULL),
    ('BB0007', 'd2000000-0000-0000-0000-000000000002', 240, 'T', NULL, NULL),
    ('BB0008', 'd2000000-0000-0000-0000-000000000001', 250, 'T', NULL, NULL),
    ('BB0009', 'd2000000-0000-0000-0000-000000000001', 250, 'W', NULL, 'd1000000-0000-0000-0000-000000000001'),
    ('BB0010', 'd2000000-0000-0000-0000-000000000002', 240, 'W', NULL, 'd1000000-0000-0000-0000-000000000002'),
    ('BB0011', 'd2000000-0000-0000-0000-000000000001', 250, 'O', NULL, NULL),
    ('BB0012', 'd2000000-0000-0000-0000-000000000002', 240, 'N', NULL, NULL);

UPDATE pv_blue_box SET stockout_type_id = 'd3000000-0000-0000-0000-000000000001' WHERE code = 'BB0011';

-- Two blue box scans that ended in error, for the error log.
INSERT INTO pv_scan (id, batch_id, type, raw_code, raw_code2, user_id, scanned_at, status, status_text, data) VALUES
    ('d4000000-0000-0000-0000-000000000001', 'd4100000-0000-0000-0000-000000000001', 'BRS', 'BB0004', 'L002',
     'b0000000-0000-0000-0000-000000000002', '2025-03-10T07:42:15', 'E', 'BAS',
     '{"ScanID":"d4000000-0000-0000-0000-000000000001","BatchID":"d4100000-0000-0000-0000-000000000001","Type":"BRS","RawCode":"BB0004","RawCode2":"L002"}'),
    ('d4000000-0000-0000-0000-000000000002', 'd4100000-0000-0000-0000-000000000002', 'BTW', 'BX9999', NULL,
     'b0000000-0000-0000-0000-000000000001', '2025-03-11T13:05:40', 'E', 'BNF',
     '{"ScanID":"d4000000-0000-0000-0000-000000000002","BatchID":"d4100000-0000-0000-0000-000000000002","Type":"BTW","RawCode":"BX9999"}');
