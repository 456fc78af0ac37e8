-- Stand-in for the ERP back end that cannot be had: PELREVO's machines (material addition, tub
-- return, invalid verifications log) and the materials with their packagings, which other material
-- (sql/130_*.sql) uses too. Runs after sql/110_bluebox.sql (pv_machine, pv_product, pv_scan).
-- Ids: materials e0..., packagings e1..., plans e2..., tubs e3..., additions e4..., scans e5...

-- A material; a scanned label belongs to it when it matches validation_phrase (a .NET regex).
-- is_other: 1 for "other material" (MaterialGetList(othersOnly: true)), 0 for production material.
CREATE TABLE pv_material (
    id                TEXT PRIMARY KEY,
    code              TEXT NOT NULL UNIQUE,
    name              TEXT NOT NULL,
    validation_phrase TEXT NOT NULL,
    is_other          INTEGER NOT NULL DEFAULT 0
);

-- A packaging of a material: where its label holds the quantity, batch, serial number and note
-- (1-based start positions and lengths, NULL when the label lacks that part). One packaging of a
-- material is its default (MaterialPackagingGetDefaultByMaterial).
CREATE TABLE pv_material_packaging (
    id                 TEXT PRIMARY KEY,
    material_id        TEXT NOT NULL REFERENCES pv_material(id),
    name               TEXT NOT NULL,
    uom_name           TEXT NOT NULL,
    is_default         INTEGER NOT NULL DEFAULT 0,
    sort               INTEGER NOT NULL DEFAULT 0,
    quantity_start_pos INTEGER,
    quantity_length    INTEGER,
    quantity_dec_place INTEGER,
    batch_no_start_pos INTEGER,
    batch_no_length    INTEGER,
    ser_no_start_pos   INTEGER,
    ser_no_length      INTEGER,
    note_start_pos     INTEGER,
    note_length        INTEGER
);

-- The bill of materials of a product (ProductBOMGetList).
CREATE TABLE pv_product_bom (
    product_id  TEXT NOT NULL REFERENCES pv_product(id),
    material_id TEXT NOT NULL REFERENCES pv_material(id),
    sort        INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (product_id, material_id)
);

-- The production plan: the product on a machine from start_time until before end_time
-- (ISO 8601 local times, compared as text).
CREATE TABLE pv_machine_plan (
    id         TEXT PRIMARY KEY,
    machine_id TEXT NOT NULL REFERENCES pv_machine(id),
    product_id TEXT NOT NULL REFERENCES pv_product(id),
    start_time TEXT NOT NULL,
    end_time   TEXT NOT NULL
);

-- A tub of material on the floor. status: 'P' at a machine (returnable), 'R' returned. weight: the
-- most that can come back; returned_weight is what did.
CREATE TABLE pv_tub (
    id              TEXT PRIMARY KEY,
    serial_no       TEXT NOT NULL UNIQUE,
    status          TEXT NOT NULL,
    weight          REAL,
    returned_weight REAL,
    returned_at     TEXT
);

-- Material added to a machine by a verified "MMA" scan (the label, what it held, and the balance
-- of the material used before).
CREATE TABLE pv_machine_material (
    id             TEXT PRIMARY KEY,
    machine_id     TEXT NOT NULL REFERENCES pv_machine(id),
    product_id     TEXT NOT NULL REFERENCES pv_product(id),
    material_id    TEXT NOT NULL REFERENCES pv_material(id),
    barcode        TEXT NOT NULL,
    quantity       REAL,
    batch          TEXT,
    serial_no      TEXT,
    note           TEXT,
    prev_balance   REAL,
    user_id        TEXT REFERENCES pv_user(id),
    added_at       TEXT NOT NULL
);

INSERT INTO pv_machine (id, barcode, name, kind) VALUES
    ('d1000000-0000-0000-0000-000000000011', 'M01', 'Carding machine 1', 'M'),
    ('d1000000-0000-0000-0000-000000000012', 'M02', 'Carding machine 2', 'M'),
    ('d1000000-0000-0000-0000-000000000013', 'A01', 'Opener 1', 'A'),
    ('d1000000-0000-0000-0000-000000000014', 'R01', 'Ruggli 1', 'R');

INSERT INTO pv_product (id, internal_code, name) VALUES
    ('d2000000-0000-0000-0000-000000000003', 'P300', 'Fibre 6.7 dtex raw');

-- Labels:
--   VF: "VF" + quantity (5 digits, 1 decimal place) + batch (6) + serial number (6), e.g. VF02500B2401A000117
--   SF: "SF" + quantity (4 digits, kg) + batch (8), e.g. SF0020LOT25031
--   CB: "CB" + quantity (3 digits, kg) + batch (6) + serial number (5), e.g. CB250B25007C0001
--   CC: "CC" + quantity (3 pcs) + batch (6), e.g. CC050K25011
--   SW: "SW" + quantity (4 digits, 2 decimal places, rolls) + batch (5) + note (up to 10), e.g. SW0100F2503blue
INSERT INTO pv_material (id, code, name, validation_phrase, is_other) VALUES
    ('e0000000-0000-0000-0000-000000000001', 'VF17', 'Viscose fibre 1.7 dtex', '^VF\d{5}[A-Z0-9]{6}[A-Z0-9]{6}$', 0),
    ('e0000000-0000-0000-0000-000000000002', 'SF01', 'Spin finish oil', '^SF\d{4}[A-Z0-9]{8}$', 0),
    ('e0000000-0000-0000-0000-000000000003', 'CB01', 'Carbon black masterbatch', '^CB\d{3}[A-Z0-9]{6}[A-Z0-9]{5}$', 0),
    ('e0000000-0000-0000-0000-000000000004', 'CC01', 'Cardboard core', '^CC\d{3}[A-Z0-9]{6}$', 1),
    ('e0000000-0000-0000-0000-000000000005', 'SW01', 'Stretch wrap foil', '^SW\d{4}[A-Z0-9]{5}.{0,10}$', 1);

INSERT INTO pv_material_packaging (id, material_id, name, uom_name, is_default, sort,
    quantity_start_pos, quantity_length, quantity_dec_place, batch_no_start_pos, batch_no_length,
    ser_no_start_pos, ser_no_length, note_start_pos, note_length) VALUES
    ('e1000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001', 'Bale', 'kg', 1, 1, 3, 5, 1, 8, 6, 14, 6, NULL, NULL),
    ('e1000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000001', 'Big bag', 'kg', 0, 2, 3, 5, 1, 8, 6, 14, 6, NULL, NULL),
    ('e1000000-0000-0000-0000-000000000003', 'e0000000-0000-0000-0000-000000000002', 'Canister', 'kg', 1, 1, 3, 4, 0, 7, 8, NULL, NULL, NULL, NULL),
    ('e1000000-0000-0000-0000-000000000004', 'e0000000-0000-0000-0000-000000000003', 'Bag', 'kg', 1, 1, 3, 3, 0, 6, 6, 12, 5, NULL, NULL),
    ('e1000000-0000-0000-0000-000000000005', 'e0000000-0000-0000-0000-000000000004', 'Pallet', 'pcs', 1, 1, 3, 3, 0, 6, 6, NULL, NULL, NULL, NULL),
    ('e1000000-0000-0000-0000-000000000006', 'e0000000-0000-0000-0000-000000000005', 'Carton', 'rolls', 1, 1, 3, 4, 2, 7, 5, NULL, NULL, 12, 10);

-- P100 and P200 have materials; P300 has none.
INSERT INTO pv_product_bom (product_id, material_id, sort) VALUES
    ('d2000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001', 1),
    ('d2000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000002', 2),
    ('d2000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000001', 1),
    ('d2000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000002', 2),
    ('d2000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000003', 3);

-- M01 made P200 last year and makes P100 now; M02 has no plan; A01 makes P300 (no materials);
-- R01 makes P200 and wrapper W01 P100.
INSERT INTO pv_machine_plan (id, machine_id, product_id, start_time, end_time) VALUES
    ('e2000000-0000-0000-0000-000000000001', 'd1000000-0000-0000-0000-000000000011', 'd2000000-0000-0000-0000-000000000002', '2024-01-01T00:00:00', '2025-01-01T00:00:00'),
    ('e2000000-0000-0000-0000-000000000002', 'd1000000-0000-0000-0000-000000000011', 'd2000000-0000-0000-0000-000000000001', '2025-01-01T00:00:00', '2100-01-01T00:00:00'),
    ('e2000000-0000-0000-0000-000000000003', 'd1000000-0000-0000-0000-000000000013', 'd2000000-0000-0000-0000-000000000003', '2025-01-01T00:00:00', '2100-01-01T00:00:00'),
    ('e2000000-0000-0000-0000-000000000004', 'd1000000-0000-0000-0000-000000000014', 'd2000000-0000-0000-0000-000000000002', '2025-01-01T00:00:00', '2100-01-01T00:00:00'),
    ('e2000000-0000-0000-0000-000000000005', 'd1000000-0000-0000-0000-000000000001', 'd2000000-0000-0000-0000-000000000001', '2025-01-01T00:00:00', '2100-01-01T00:00:00');

-- A tub's code has 16 characters: its serial number is characters 1-10 and 14-16
-- (tub A123456789001 has the code A123456789000001).
INSERT INTO pv_tub (id, serial_no, status, weight) VALUES
    ('e3000000-0000-0000-0000-000000000001', 'A123456789001', 'P', 150),
    ('e3000000-0000-0000-0000-000000000002', 'A123456789002', 'P', 80),
    ('e3000000-0000-0000-0000-000000000003', 'B987654321001', 'P', 120);
INSERT INTO pv_tub (id, serial_no, status, weight, returned_weight, returned_at) VALUES
    ('e3000000-0000-0000-0000-000000000004', 'C555000111001', 'R', 100, 35, '2025-03-12T10:15:00');

-- Material added to M01 before.
INSERT INTO pv_machine_material (id, machine_id, product_id, material_id, barcode, quantity, batch, serial_no, user_id, added_at) VALUES
    ('e4000000-0000-0000-0000-000000000001', 'd1000000-0000-0000-0000-000000000011', 'd2000000-0000-0000-0000-000000000001',
     'e0000000-0000-0000-0000-000000000001', 'VF02500B2401A000101', 250, 'B2401A', '000101',
     'b0000000-0000-0000-0000-000000000002', '2025-03-12T06:10:00');

-- Failed verifications of material added to machines, for the invalid verifications log: two
-- scans of one batch on M01, one on R01.
INSERT INTO pv_scan (id, batch_id, type, raw_code, raw_code2, user_id, scanned_at, status, status_text, data) VALUES
    ('e5000000-0000-0000-0000-000000000001', 'e5100000-0000-0000-0000-000000000001', 'MMA', 'CB250B25007C0001', 'M01',
     'b0000000-0000-0000-0000-000000000002', '2025-03-12T07:31:02', 'E', 'MNB',
     '{"ScanID":"e5000000-0000-0000-0000-000000000001","BatchID":"e5100000-0000-0000-0000-000000000001","Type":"MMA","RawCode":"CB250B25007C0001","RawCode2":"M01","MachineID":"d1000000-0000-0000-0000-000000000011","ProductID":"d2000000-0000-0000-0000-000000000001","MaterialID":"e0000000-0000-0000-0000-000000000003","Material":"Carbon black masterbatch","Status":"E","StatusText":"MNB"}'),
    ('e5000000-0000-0000-0000-000000000002', 'e5100000-0000-0000-0000-000000000001', 'MMA', 'VF02500B2401A000101', 'M01',
     'b0000000-0000-0000-0000-000000000002', '2025-03-12T07:33:45', 'E', 'SAA',
     '{"ScanID":"e5000000-0000-0000-0000-000000000002","BatchID":"e5100000-0000-0000-0000-000000000001","Type":"MMA","RawCode":"VF02500B2401A000101","RawCode2":"M01","MachineID":"d1000000-0000-0000-0000-000000000011","ProductID":"d2000000-0000-0000-0000-000000000001","MaterialID":"e0000000-0000-0000-0000-000000000001","Material":"Viscose fibre 1.7 dtex","Status":"E","StatusText":"SAA"}'),
    ('e5000000-0000-0000-0000-000000000003', 'e5100000-0000-0000-0000-000000000002', 'MMA', 'SF20LOT2503', 'R01',
     'b0000000-0000-0000-0000-000000000001', '2025-03-13T14:02:10', 'E', 'MBV',
     '{"ScanID":"e5000000-0000-0000-0000-000000000003","BatchID":"e5100000-0000-0000-0000-000000000002","Type":"MMA","RawCode":"SF20LOT2503","RawCode2":"R01","MachineID":"d1000000-0000-0000-0000-000000000014","ProductID":"d2000000-0000-0000-0000-000000000002","MaterialID":"e0000000-0000-0000-0000-000000000002","Material":"Spin finish oil","Status":"E","StatusText":"MBV"}');
