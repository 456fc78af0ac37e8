-- Stand-in for the ERP back end that cannot be had: PELREVO's viscose (packages, the two processing
-- tables of the carding machine with their cutters, the batches on them). Runs after 110_bluebox.sql
-- (pv_stockout_type, pv_scan). Ids: packages e0..., batches e1..., scans e4...

-- state: 'N' delivered, not received yet; 'S' in the viscose stock; 'I' in the issued material stock
-- (at the carding machine); 'T' on processing table table_no in batch batch_id since loading_time;
-- 'C' consumed; 'O' unstocked (stockout_type_id). code is the package's barcode.
CREATE TABLE pv_viscose_package (
    id               TEXT PRIMARY KEY,
    code             TEXT NOT NULL UNIQUE,
    serial_no        TEXT NOT NULL UNIQUE,
    weight           REAL NOT NULL,
    finish           REAL,
    humidity         REAL,
    absorption       REAL,
    state            TEXT NOT NULL,
    table_no         TEXT,
    batch_id         TEXT,
    loading_time     TEXT,
    note             TEXT,
    stockout_type_id TEXT REFERENCES pv_stockout_type(id)
);

-- The tables "1" and "2": the cutter's state and the time it last changed, the batch being loaded.
CREATE TABLE pv_viscose_table (
    table_no           TEXT PRIMARY KEY,
    cutter_on          INTEGER NOT NULL DEFAULT 0,
    cutter_last_change TEXT,
    current_batch      TEXT
);

CREATE TABLE pv_viscose_batch (
    id          TEXT PRIMARY KEY,
    table_no    TEXT NOT NULL,
    created_at  TEXT NOT NULL,
    consumed_at TEXT
);

INSERT INTO pv_viscose_batch (id, table_no, created_at) VALUES
    ('e1000000-0000-0000-0000-000000000001', '1', '2025-03-10T06:10:00'),
    ('e1000000-0000-0000-0000-000000000002', '2', '2025-03-10T09:30:00');

INSERT INTO pv_viscose_table (table_no, cutter_on, cutter_last_change, current_batch) VALUES
    ('1', 0, '2025-03-10T12:15:00', 'e1000000-0000-0000-0000-000000000001'),
    ('2', 0, '2025-03-10T13:40:00', 'e1000000-0000-0000-0000-000000000002');

INSERT INTO pv_viscose_package (id, code, serial_no, weight, finish, humidity, absorption, state, table_no, batch_id, loading_time) VALUES
    ('e0000000-0000-0000-0000-000000000001', '200001', 'V25-0001', 312.5, 0.245, 11.2, 0.512, 'T', '1', 'e1000000-0000-0000-0000-000000000001', '2025-03-10T06:10:00'),
    ('e0000000-0000-0000-0000-000000000002', '200002', 'V25-0002', 308.0, 0.251, 11.4, 0.498, 'T', '1', 'e1000000-0000-0000-0000-000000000001', '2025-03-10T06:10:00'),
    ('e0000000-0000-0000-0000-000000000003', '200003', 'V25-0003', 315.2, 0.248, 11.1, 0.505, 'T', '1', 'e1000000-0000-0000-0000-000000000001', '2025-03-10T06:12:00'),
    ('e0000000-0000-0000-0000-000000000004', '200004', 'V25-0004', 301.8, 0.239, 10.9, 0.521, 'T', '2', 'e1000000-0000-0000-0000-000000000002', '2025-03-10T09:30:00'),
    ('e0000000-0000-0000-0000-000000000005', '200005', 'V25-0005', 299.4, 0.242, 11.0, 0.517, 'T', '2', 'e1000000-0000-0000-0000-000000000002', '2025-03-10T09:31:00');

INSERT INTO pv_viscose_package (id, code, serial_no, weight, finish, humidity, absorption, state) VALUES
    ('e0000000-0000-0000-0000-000000000006', '200006', 'V25-0006', 310.0, 0.247, 11.3, 0.509, 'I'),
    ('e0000000-0000-0000-0000-000000000007', '200007', 'V25-0007', 306.6, 0.250, 11.5, 0.502, 'I'),
    ('e0000000-0000-0000-0000-000000000008', '200008', 'V25-0008', 311.9, 0.244, 11.2, 0.514, 'I'),
    ('e0000000-0000-0000-0000-000000000009', '200009', 'V25-0009', 304.3, 0.253, 11.6, 0.497, 'I'),
    ('e0000000-0000-0000-0000-000000000010', '200010', 'V25-0010', 309.1, 0.246, 11.1, 0.508, 'S'),
    ('e0000000-0000-0000-0000-000000000011', '200011', 'V25-0011', 313.7, 0.249, 11.4, 0.503, 'S'),
    ('e0000000-0000-0000-0000-000000000012', '200012', 'V25-0012', 300.2, 0.241, 10.8, 0.519, 'S'),
    ('e0000000-0000-0000-0000-000000000013', '200013', 'V25-0013', 307.5, 0.252, 11.3, 0.501, 'N'),
    ('e0000000-0000-0000-0000-000000000014', '200014', 'V25-0014', 305.0, 0.243, 11.0, 0.515, 'N'),
    ('e0000000-0000-0000-0000-000000000015', '200015', 'V25-0015', 312.0, 0.248, 11.2, 0.506, 'N'),
    ('e0000000-0000-0000-0000-000000000016', '200016', 'V25-0016', 298.7, 0.240, 10.9, 0.520, 'C');

-- Two viscose scans that ended in error, for the error log.
INSERT INTO pv_scan (id, batch_id, type, raw_code, raw_code2, user_id, scanned_at, status, status_text, data) VALUES
    ('e4000000-0000-0000-0000-000000000001', 'e4100000-0000-0000-0000-000000000001', 'VRC', '299999', NULL,
     'b0000000-0000-0000-0000-000000000002', '2025-03-10T08:02:11', 'E', 'VNF',
     '{"ScanID":"e4000000-0000-0000-0000-000000000001","BatchID":"e4100000-0000-0000-0000-000000000001","Type":"VRC","RawCode":"299999"}'),
    ('e4000000-0000-0000-0000-000000000002', 'e4100000-0000-0000-0000-000000000002', 'VTI', '200013', NULL,
     'b0000000-0000-0000-0000-000000000001', '2025-03-10T10:47:30', 'E', 'VNS',
     '{"ScanID":"e4000000-0000-0000-0000-000000000002","BatchID":"e4100000-0000-0000-0000-000000000002","Type":"VTI","RawCode":"200013"}');
