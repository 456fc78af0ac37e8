-- Stand-in for the ERP back end that cannot be had: PELREVO's other material (receipt, blockage on
-- machine, transfer, dispensing, picking). Runs after sql/110_bluebox.sql (pv_location, pv_machine,
-- pv_stockout_type, pv_scan) and sql/120_machines.sql (pv_material, pv_material_packaging, the
-- machines M01, M02 and R01, the other materials CC01 and SW01).
-- Ids: materials f0..., packagings f1..., locations f2..., pickings f4..., prepared f6..., pickups f7...

-- The stock of a material at a location, by batch and serial number ('' when the label has none).
CREATE TABLE pv_stock (
    location_id TEXT NOT NULL REFERENCES pv_location(id),
    material_id TEXT NOT NULL REFERENCES pv_material(id),
    batch       TEXT NOT NULL DEFAULT '',
    serial_no   TEXT NOT NULL DEFAULT '',
    quantity    REAL NOT NULL,
    PRIMARY KEY (location_id, material_id, batch, serial_no)
);

-- Every processed other material scan (its id): type 'OMR' receipt (to location_to_id), 'OMB'
-- blockage on machine_id, 'OMT' transfer (location_from_id to location_to_id), 'OMD' dispensing
-- (from location_from_id by stockout_type_id).
CREATE TABLE pv_stock_move (
    id               TEXT PRIMARY KEY,
    type             TEXT NOT NULL,
    material_id      TEXT NOT NULL REFERENCES pv_material(id),
    barcode          TEXT,
    quantity         REAL NOT NULL,
    batch            TEXT NOT NULL DEFAULT '',
    serial_no        TEXT NOT NULL DEFAULT '',
    location_from_id TEXT REFERENCES pv_location(id),
    location_to_id   TEXT REFERENCES pv_location(id),
    machine_id       TEXT REFERENCES pv_machine(id),
    stockout_type_id TEXT REFERENCES pv_stockout_type(id),
    note             TEXT,
    user_id          TEXT REFERENCES pv_user(id),
    moved_at         TEXT NOT NULL
);

-- A picking: material to take from start_location_id to the machines at end_location_id.
CREATE TABLE pv_picking (
    id                TEXT PRIMARY KEY,
    doc_no            TEXT NOT NULL UNIQUE,
    end_date          TEXT,
    start_location_id TEXT NOT NULL REFERENCES pv_location(id),
    end_location_id   TEXT NOT NULL REFERENCES pv_location(id)
);

-- What a picking asks for: a quantity of a material for a machine. A material's requested quantity
-- is the sum over its machines.
CREATE TABLE pv_picking_machine (
    picking_id  TEXT NOT NULL REFERENCES pv_picking(id),
    material_id TEXT NOT NULL REFERENCES pv_material(id),
    machine_id  TEXT NOT NULL REFERENCES pv_machine(id),
    requested   REAL NOT NULL,
    PRIMARY KEY (picking_id, material_id, machine_id)
);

-- A package of a material made ready for a picking (OtherMaterialPickingAddToPrepared).
CREATE TABLE pv_picking_prepared (
    id          TEXT PRIMARY KEY,
    picking_id  TEXT NOT NULL REFERENCES pv_picking(id),
    material_id TEXT NOT NULL REFERENCES pv_material(id),
    barcode     TEXT NOT NULL,
    quantity    REAL,
    batch       TEXT,
    serial_no   TEXT,
    note        TEXT,
    user_id     TEXT REFERENCES pv_user(id),
    prepared_at TEXT NOT NULL
);

-- A prepared package handed over at a machine (OtherMaterialPickingAddToPickup).
CREATE TABLE pv_picking_pickup (
    id          TEXT PRIMARY KEY,
    prepared_id TEXT NOT NULL UNIQUE REFERENCES pv_picking_prepared(id),
    machine_id  TEXT NOT NULL REFERENCES pv_machine(id),
    note        TEXT,
    user_id     TEXT REFERENCES pv_user(id),
    picked_at   TEXT NOT NULL
);

INSERT INTO pv_location (id, code, name) VALUES
    ('f2000000-0000-0000-0000-000000000001', 'OM01', 'Production hall'),
    ('f2000000-0000-0000-0000-000000000002', 'OM02', 'Maintenance store');

-- Labels:
--   PT: "PT" + quantity (3 digits, rolls) + batch (6) + serial number (4), e.g. PT036T25001S001
--   LB: "LB" + quantity (5 digits, pcs) + batch (6), e.g. LB02000L25030
INSERT INTO pv_material (id, code, name, validation_phrase, is_other) VALUES
    ('f0000000-0000-0000-0000-000000000001', 'PT01', 'Packing tape', '^PT\d{3}[A-Z0-9]{6}[A-Z0-9]{4}$', 1),
    ('f0000000-0000-0000-0000-000000000002', 'LB01', 'Paper labels', '^LB\d{5}[A-Z0-9]{6}$', 1);

-- Packing tape comes in boxes (the label holds the quantity) or as single rolls (it does not).
INSERT INTO pv_material_packaging (id, material_id, name, uom_name, is_default, sort,
    quantity_start_pos, quantity_length, quantity_dec_place, batch_no_start_pos, batch_no_length,
    ser_no_start_pos, ser_no_length, note_start_pos, note_length) VALUES
    ('f1000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 'Box', 'rolls', 1, 1, 3, 3, 0, 6, 6, 12, 4, NULL, NULL),
    ('f1000000-0000-0000-0000-000000000002', 'f0000000-0000-0000-0000-000000000001', 'Single roll', 'rolls', 0, 2, NULL, NULL, NULL, 6, 6, 12, 4, NULL, NULL),
    ('f1000000-0000-0000-0000-000000000003', 'f0000000-0000-0000-0000-000000000002', 'Reel', 'pcs', 1, 1, 3, 5, 0, 8, 6, NULL, NULL, NULL, NULL);

-- Stock A1 and B1 (sql/110_bluebox.sql) hold other material.
INSERT INTO pv_stock (location_id, material_id, batch, serial_no, quantity) VALUES
    ('d0000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000004', 'K25011', '', 150),
    ('d0000000-0000-0000-0000-000000000003', 'e0000000-0000-0000-0000-000000000004', 'K25011', '', 50),
    ('d0000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000005', 'F2503', '', 12),
    ('d0000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 'T25001', 'S001', 36),
    ('d0000000-0000-0000-0000-000000000003', 'f0000000-0000-0000-0000-000000000002', 'L25030', '', 6000);

-- Twelve open pickings (three pages of five); the first two have packages prepared, the second one
-- also picked up.
INSERT INTO pv_picking (id, doc_no, end_date, start_location_id, end_location_id) VALUES
    ('f4000000-0000-0000-0000-000000000001', 'PK25-0001', '2025-03-17T06:00:00', 'd0000000-0000-0000-0000-000000000001', 'f2000000-0000-0000-0000-000000000001'),
    ('f4000000-0000-0000-0000-000000000002', 'PK25-0002', '2025-03-17T14:00:00', 'd0000000-0000-0000-0000-000000000001', 'f2000000-0000-0000-0000-000000000001'),
    ('f4000000-0000-0000-0000-000000000003', 'PK25-0003', '2025-03-18T06:00:00', 'd0000000-0000-0000-0000-000000000003', 'f2000000-0000-0000-0000-000000000001'),
    ('f4000000-0000-0000-0000-000000000004', 'PK25-0004', '2025-03-18T14:00:00', 'd0000000-0000-0000-0000-000000000001', 'f2000000-0000-0000-0000-000000000001'),
    ('f4000000-0000-0000-0000-000000000005', 'PK25-0005', '2025-03-19T06:00:00', 'd0000000-0000-0000-0000-000000000003', 'f2000000-0000-0000-0000-000000000001'),
    ('f4000000-0000-0000-0000-000000000006', 'PK25-0006', '2025-03-19T14:00:00', 'd0000000-0000-0000-0000-000000000001', 'f2000000-0000-0000-0000-000000000001'),
    ('f4000000-0000-0000-0000-000000000007', 'PK25-0007', '2025-03-20T06:00:00', 'd0000000-0000-0000-0000-000000000003', 'f2000000-0000-0000-0000-000000000001'),
    ('f4000000-0000-0000-0000-000000000008', 'PK25-0008', '2025-03-20T14:00:00', 'd0000000-0000-0000-0000-000000000001', 'f2000000-0000-0000-0000-000000000001'),
    ('f4000000-0000-0000-0000-000000000009', 'PK25-0009', '2025-03-21T06:00:00', 'd0000000-0000-0000-0000-000000000003', 'f2000000-0000-0000-0000-000000000001'),
    ('f4000000-0000-0000-0000-000000000010', 'PK25-0010', '2025-03-21T14:00:00', 'd0000000-0000-0000-0000-000000000001', 'f2000000-0000-0000-0000-000000000001'),
    ('f4000000-0000-0000-0000-000000000011', 'PK25-0011', '2025-03-24T06:00:00', 'd0000000-0000-0000-0000-000000000003', 'f2000000-0000-0000-0000-000000000001'),
    ('f4000000-0000-0000-0000-000000000012', 'PK25-0012', '2025-03-24T14:00:00', 'd0000000-0000-0000-0000-000000000001', 'f2000000-0000-0000-0000-000000000001');

-- Cardboard cores (CC01), stretch wrap foil (SW01), packing tape (PT01) and paper labels (LB01) for
-- carding machines M01 and M02 and Ruggli R01 (sql/120_machines.sql).
INSERT INTO pv_picking_machine (picking_id, material_id, machine_id, requested) VALUES
    ('f4000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000004', 'd1000000-0000-0000-0000-000000000011', 100),
    ('f4000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000004', 'd1000000-0000-0000-0000-000000000012', 50),
    ('f4000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 'd1000000-0000-0000-0000-000000000011', 36),
    ('f4000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000005', 'd1000000-0000-0000-0000-000000000014', 4),
    ('f4000000-0000-0000-0000-000000000003', 'f0000000-0000-0000-0000-000000000002', 'd1000000-0000-0000-0000-000000000011', 4000),
    ('f4000000-0000-0000-0000-000000000004', 'e0000000-0000-0000-0000-000000000004', 'd1000000-0000-0000-0000-000000000012', 50),
    ('f4000000-0000-0000-0000-000000000005', 'f0000000-0000-0000-0000-000000000002', 'd1000000-0000-0000-0000-000000000012', 2000),
    ('f4000000-0000-0000-0000-000000000006', 'e0000000-0000-0000-0000-000000000005', 'd1000000-0000-0000-0000-000000000014', 2),
    ('f4000000-0000-0000-0000-000000000007', 'e0000000-0000-0000-0000-000000000004', 'd1000000-0000-0000-0000-000000000011', 50),
    ('f4000000-0000-0000-0000-000000000008', 'f0000000-0000-0000-0000-000000000001', 'd1000000-0000-0000-0000-000000000012', 12),
    ('f4000000-0000-0000-0000-000000000009', 'e0000000-0000-0000-0000-000000000004', 'd1000000-0000-0000-0000-000000000012', 100),
    ('f4000000-0000-0000-0000-000000000010', 'f0000000-0000-0000-0000-000000000002', 'd1000000-0000-0000-0000-000000000011', 2000),
    ('f4000000-0000-0000-0000-000000000011', 'e0000000-0000-0000-0000-000000000005', 'd1000000-0000-0000-0000-000000000014', 3),
    ('f4000000-0000-0000-0000-000000000012', 'e0000000-0000-0000-0000-000000000004', 'd1000000-0000-0000-0000-000000000011', 50);

INSERT INTO pv_picking_prepared (id, picking_id, material_id, barcode, quantity, batch, serial_no, note, user_id, prepared_at) VALUES
    ('f6000000-0000-0000-0000-000000000001', 'f4000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000004',
     'CC050K25011', 50, 'K25011', NULL, NULL, 'b0000000-0000-0000-0000-000000000002', '2025-03-16T13:20:00'),
    ('f6000000-0000-0000-0000-000000000002', 'f4000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000005',
     'SW0200F2503blue', 2, 'F2503', NULL, 'blue', 'b0000000-0000-0000-0000-000000000002', '2025-03-16T13:25:00'),
    ('f6000000-0000-0000-0000-000000000003', 'f4000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000005',
     'SW0100F2503blue', 1, 'F2503', NULL, 'blue', 'b0000000-0000-0000-0000-000000000002', '2025-03-16T13:26:00');

INSERT INTO pv_picking_pickup (id, prepared_id, machine_id, note, user_id, picked_at) VALUES
    ('f7000000-0000-0000-0000-000000000001', 'f6000000-0000-0000-0000-000000000002', 'd1000000-0000-0000-0000-000000000014',
     NULL, 'b0000000-0000-0000-0000-000000000002', '2025-03-16T15:02:00');
