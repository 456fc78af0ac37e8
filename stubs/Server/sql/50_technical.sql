-- Stand-in for the ERP back end that cannot be had: LORBELIA's technical module forms (interim
-- storage, mixhead exchange, wool consumption, lamella width check, rip and panel, protective foil
-- consumption, MW process control) and the gatehouse (vehicle inspection, truck load check).
-- Served by LorbeliaTechnical.cs. Module numbers as in the app's TMModules (1 to 15).

---------------------------------------------------------------------------------------------------
-- Lookups
---------------------------------------------------------------------------------------------------

CREATE TABLE lb_tm_factory (
    id   TEXT PRIMARY KEY,
    name TEXT NOT NULL
);

-- The factory a user works in for a module.
CREATE TABLE lb_tm_user_factory (
    user_id    TEXT NOT NULL REFERENCES lb_user(id),
    module     INTEGER NOT NULL,
    factory_id TEXT NOT NULL REFERENCES lb_tm_factory(id),
    PRIMARY KEY (user_id, module)
);

-- An operator works in a factory for a module.
CREATE TABLE lb_tm_operator (
    id         TEXT NOT NULL,
    factory_id TEXT NOT NULL REFERENCES lb_tm_factory(id),
    module     INTEGER NOT NULL,
    name       TEXT NOT NULL,
    PRIMARY KEY (id, factory_id, module)
);

CREATE TABLE lb_tm_shift (
    id          TEXT PRIMARY KEY,
    operator_id TEXT NOT NULL,
    name        TEXT NOT NULL,
    sort        INTEGER NOT NULL DEFAULT 0,
    is_default  INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE lb_tm_chem_material (
    id         TEXT PRIMARY KEY,
    factory_id TEXT NOT NULL REFERENCES lb_tm_factory(id),
    name       TEXT NOT NULL
);

CREATE TABLE lb_tm_tank_type (
    id          TEXT PRIMARY KEY,
    factory_id  TEXT NOT NULL REFERENCES lb_tm_factory(id),
    material_id TEXT NOT NULL REFERENCES lb_tm_chem_material(id),
    name        TEXT NOT NULL
);

-- sort 1: the mixhead is switched between materials, so the exchange names material and tanks.
CREATE TABLE lb_tm_mixhead_type (
    id         TEXT PRIMARY KEY,
    factory_id TEXT NOT NULL REFERENCES lb_tm_factory(id),
    name       TEXT NOT NULL,
    sort       INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE lb_tm_prod_order (
    id         TEXT PRIMARY KEY,
    factory_id TEXT NOT NULL REFERENCES lb_tm_factory(id),
    order_no   TEXT NOT NULL,
    material   TEXT
);

CREATE TABLE lb_tm_wool_type (
    id         TEXT NOT NULL,
    factory_id TEXT NOT NULL REFERENCES lb_tm_factory(id),
    name       TEXT NOT NULL,
    PRIMARY KEY (id, factory_id)
);

-- row_count: the rows of a lamella width check of that variant.
CREATE TABLE lb_tm_wool_variant (
    id         TEXT PRIMARY KEY,
    factory_id TEXT NOT NULL REFERENCES lb_tm_factory(id),
    name       TEXT NOT NULL,
    row_count  INTEGER NOT NULL
);

CREATE TABLE lb_tm_rap_test_type (
    id   TEXT PRIMARY KEY,
    name TEXT NOT NULL,
    sort INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE lb_tm_rap_test_result (
    id   TEXT PRIMARY KEY,
    name TEXT NOT NULL,
    sort INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE lb_tm_ext_int (
    id   TEXT PRIMARY KEY,
    name TEXT NOT NULL,
    sort INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE lb_tm_protective_foil (
    id         TEXT PRIMARY KEY,
    factory_id TEXT NOT NULL REFERENCES lb_tm_factory(id),
    name       TEXT NOT NULL
);

CREATE TABLE lb_tm_glue_supplier (
    factory_id TEXT NOT NULL REFERENCES lb_tm_factory(id),
    name       TEXT NOT NULL,
    PRIMARY KEY (factory_id, name)
);

CREATE TABLE lb_lg_inspection_result (
    id   TEXT PRIMARY KEY,
    name TEXT NOT NULL,
    sort INTEGER NOT NULL DEFAULT 0
);

---------------------------------------------------------------------------------------------------
-- Records the forms save
---------------------------------------------------------------------------------------------------

CREATE TABLE lb_tm_interim_storage (
    id           TEXT PRIMARY KEY,
    factory_id   TEXT NOT NULL,
    operator_id  TEXT,
    shift_id     TEXT,
    material_id  TEXT,
    tank_type_id TEXT,
    batch_no     TEXT,
    description  TEXT,
    user_id      TEXT,
    created_at   TEXT NOT NULL
);

CREATE TABLE lb_tm_mixhead_exchange (
    id          TEXT PRIMARY KEY,
    factory_id  TEXT NOT NULL,
    operator_id TEXT,
    mixhead_id  TEXT,
    material_id TEXT,
    tank_off_id TEXT,
    tank_on_id  TEXT,
    slurry      INTEGER NOT NULL DEFAULT 0,
    user_id     TEXT,
    created_at  TEXT NOT NULL
);

CREATE TABLE lb_tm_wool_consumption (
    id                TEXT PRIMARY KEY,
    factory_id        TEXT NOT NULL,
    prod_order_id     TEXT,
    operator_id       TEXT,
    wool_id           TEXT,
    batch_no          TEXT,
    pallet_no         TEXT,
    used_quantity     INTEGER,
    not_used_quantity INTEGER,
    when_received     TEXT,
    user_id           TEXT,
    created_at        TEXT NOT NULL
);

CREATE TABLE lb_tm_lamella_width_check (
    id          TEXT PRIMARY KEY,
    factory_id  TEXT NOT NULL,
    operator_id TEXT,
    variant_id  TEXT,
    user_id     TEXT,
    created_at  TEXT NOT NULL
);

CREATE TABLE lb_tm_lamella_width_check_row (
    check_id TEXT NOT NULL REFERENCES lb_tm_lamella_width_check(id),
    row_no   INTEGER NOT NULL,
    s1       REAL,
    s2       REAL,
    c1       REAL,
    e2       REAL,
    e1       REAL,
    PRIMARY KEY (check_id, row_no)
);

CREATE TABLE lb_tm_rip_and_panel (
    id             TEXT PRIMARY KEY,
    factory_id     TEXT NOT NULL,
    prod_order_id  TEXT,
    operator_id    TEXT,
    test_type_id   TEXT,
    test_result_id TEXT,
    description    TEXT,
    user_id        TEXT,
    created_at     TEXT NOT NULL
);

CREATE TABLE lb_tm_protective_foil_consumption (
    id            TEXT PRIMARY KEY,
    factory_id    TEXT NOT NULL,
    operator_id   TEXT,
    prod_order_id TEXT,
    ext_int_id    TEXT,
    foil_id       TEXT,
    batch_no      TEXT,
    description   TEXT,
    user_id       TEXT,
    created_at    TEXT NOT NULL
);

CREATE TABLE lb_tm_mw_process_control (
    id                         TEXT PRIMARY KEY,
    factory_id                 TEXT NOT NULL,
    when_tested                TEXT,
    operator_id                TEXT,
    prod_order_id              TEXT,
    glue_supplier              TEXT,
    top_temp_before_glue       REAL,
    top_temp_after_stirring    REAL,
    top_temp_before_laminator  REAL,
    top_laminator_plates_temp  TEXT,
    bot_temp_before_glue       REAL,
    bot_temp_after_stirring    REAL,
    bot_temp_before_laminator  REAL,
    bot_laminator_plates_temp  TEXT,
    user_id                    TEXT,
    created_at                 TEXT NOT NULL
);

-- A vehicle at the gatehouse; result_id and description are the inspection once saved.
CREATE TABLE lb_lg_vehicle_inspection (
    gatehouse_id        TEXT PRIMARY KEY,
    licence_plate       TEXT,
    arrival             TEXT,
    carrier             TEXT,
    driver              TEXT,
    spedition           TEXT,
    inspection_required INTEGER NOT NULL DEFAULT 0,
    result_id           TEXT REFERENCES lb_lg_inspection_result(id),
    description         TEXT,
    inspected_by        TEXT,
    inspected_at        TEXT
);

-- A truck at the gatehouse; truck_load_check_id is set by the first saved check, which also
-- parents its documents.
CREATE TABLE lb_lg_truck_load (
    gatehouse_id          TEXT PRIMARY KEY,
    truck_load_check_id   TEXT,
    truck_load_info_id    TEXT,
    factory_position      TEXT,
    shipment_no           TEXT,
    truck_id              TEXT,
    truck_lp              TEXT,
    semitrailer_lp        TEXT,
    arrival               TEXT,
    carrier               TEXT,
    driver                TEXT,
    check_detail          TEXT,
    is_finished           INTEGER NOT NULL DEFAULT 0,
    gps_tracker_id        TEXT,
    gps_tracker_mandatory INTEGER NOT NULL DEFAULT 0,
    checked_by            TEXT,
    checked_at            TEXT
);

---------------------------------------------------------------------------------------------------
-- Seed
---------------------------------------------------------------------------------------------------

INSERT INTO lb_tm_factory (id, name) VALUES
    ('f0000000-0000-0000-0000-000000000001', 'Factory North'),
    ('f0000000-0000-0000-0000-000000000002', 'Factory South');

-- tmwool: the wool consumption form only, so the menu opens straight into it.
INSERT INTO lb_user (id, login, password, name, lang_id, is_locked, can_generate_pdf) VALUES
    ('a0000000-0000-0000-0000-000000000050', 'tmwool', 'tmwool', 'Wool Consumption Only', 1, 0, 0);
INSERT INTO lb_user_right (user_id, HasRightWoolConsumption) VALUES
    ('a0000000-0000-0000-0000-000000000050', 1);

-- admin works in Factory North for every module; tmwool in Factory South for wool consumption.
INSERT INTO lb_tm_user_factory (user_id, module, factory_id)
SELECT 'a0000000-0000-0000-0000-000000000001', column1, 'f0000000-0000-0000-0000-000000000001'
FROM (VALUES (1), (2), (3), (4), (5), (6), (7), (8), (9), (10), (11), (12), (13), (14), (15));
INSERT INTO lb_tm_user_factory (user_id, module, factory_id) VALUES
    ('a0000000-0000-0000-0000-000000000050', 4, 'f0000000-0000-0000-0000-000000000002');

-- Two operators in Factory North for every module, one in Factory South for wool consumption.
INSERT INTO lb_tm_operator (id, factory_id, module, name)
SELECT o.id, 'f0000000-0000-0000-0000-000000000001', m.column1, o.name
FROM (SELECT 'e0000000-0000-0000-0000-000000000001' AS id, 'Anna Novak' AS name
      UNION ALL SELECT 'e0000000-0000-0000-0000-000000000002', 'Peter Horvat') o,
     (VALUES (1), (2), (3), (4), (5), (6), (7), (8), (9), (10), (11), (12), (13), (14), (15)) m;
INSERT INTO lb_tm_operator (id, factory_id, module, name) VALUES
    ('e0000000-0000-0000-0000-000000000003', 'f0000000-0000-0000-0000-000000000002', 4, 'Marta Kovac');

INSERT INTO lb_tm_shift (id, operator_id, name, sort, is_default) VALUES
    ('5a000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001', 'Morning shift', 1, 1),
    ('5a000000-0000-0000-0000-000000000002', 'e0000000-0000-0000-0000-000000000001', 'Afternoon shift', 2, 0),
    ('5a000000-0000-0000-0000-000000000003', 'e0000000-0000-0000-0000-000000000002', 'Night shift', 1, 1);

INSERT INTO lb_tm_chem_material (id, factory_id, name) VALUES
    ('c0000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 'Polyol A'),
    ('c0000000-0000-0000-0000-000000000002', 'f0000000-0000-0000-0000-000000000001', 'Isocyanate B');

INSERT INTO lb_tm_tank_type (id, factory_id, material_id, name) VALUES
    ('7a000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 'c0000000-0000-0000-0000-000000000001', 'Tank P1'),
    ('7a000000-0000-0000-0000-000000000002', 'f0000000-0000-0000-0000-000000000001', 'c0000000-0000-0000-0000-000000000001', 'Tank P2'),
    ('7a000000-0000-0000-0000-000000000003', 'f0000000-0000-0000-0000-000000000001', 'c0000000-0000-0000-0000-000000000002', 'Tank I1');

INSERT INTO lb_tm_mixhead_type (id, factory_id, name, sort) VALUES
    ('3e000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 'Mixhead MX-1', 0),
    ('3e000000-0000-0000-0000-000000000002', 'f0000000-0000-0000-0000-000000000001', 'Mixhead MX-2 (switch)', 1);

INSERT INTO lb_tm_prod_order (id, factory_id, order_no, material) VALUES
    ('d0000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 'PO-1001', 'Sandwich panel 100'),
    ('d0000000-0000-0000-0000-000000000002', 'f0000000-0000-0000-0000-000000000001', 'PO-1002', 'Sandwich panel 120'),
    ('d0000000-0000-0000-0000-000000000003', 'f0000000-0000-0000-0000-000000000001', 'PO-2001', 'Roof panel 80'),
    ('d0000000-0000-0000-0000-000000000004', 'f0000000-0000-0000-0000-000000000002', 'PO-3001', 'Wall panel 60');

INSERT INTO lb_tm_wool_type (id, factory_id, name) VALUES
    ('MW100', 'f0000000-0000-0000-0000-000000000001', 'Mineral wool 100 kg/m3'),
    ('MW120', 'f0000000-0000-0000-0000-000000000001', 'Mineral wool 120 kg/m3'),
    ('MW100', 'f0000000-0000-0000-0000-000000000002', 'Mineral wool 100 kg/m3');

INSERT INTO lb_tm_wool_variant (id, factory_id, name, row_count) VALUES
    ('b1000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 'Lamella 100 x 1200', 3),
    ('b1000000-0000-0000-0000-000000000002', 'f0000000-0000-0000-0000-000000000001', 'Lamella 150 x 1200', 2);

INSERT INTO lb_tm_rap_test_type (id, name, sort) VALUES
    ('P', 'Panel test', 1),
    ('R', 'RIP test', 2),
    ('O', 'Other', 3);

INSERT INTO lb_tm_rap_test_result (id, name, sort) VALUES
    ('OK', 'Passed', 1),
    ('NOK', 'Failed', 2);

INSERT INTO lb_tm_ext_int (id, name, sort) VALUES
    ('E', 'External', 1),
    ('I', 'Internal', 2);

INSERT INTO lb_tm_protective_foil (id, factory_id, name) VALUES
    ('9f000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 'FOIL-50'),
    ('9f000000-0000-0000-0000-000000000002', 'f0000000-0000-0000-0000-000000000001', 'FOIL-80');

INSERT INTO lb_tm_glue_supplier (factory_id, name) VALUES
    ('f0000000-0000-0000-0000-000000000001', 'GlueCo'),
    ('f0000000-0000-0000-0000-000000000001', 'Adhesiva');

-- Batch numbers already stored, offered by the interim storage form.
INSERT INTO lb_tm_interim_storage (id, factory_id, operator_id, shift_id, material_id, tank_type_id, batch_no, description, user_id, created_at) VALUES
    ('1a000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000001',
     '5a000000-0000-0000-0000-000000000001', 'c0000000-0000-0000-0000-000000000001', '7a000000-0000-0000-0000-000000000001',
     'B-2024-001', NULL, 'a0000000-0000-0000-0000-000000000001', '2024-05-02T07:30:00'),
    ('1a000000-0000-0000-0000-000000000002', 'f0000000-0000-0000-0000-000000000001', 'e0000000-0000-0000-0000-000000000002',
     '5a000000-0000-0000-0000-000000000003', 'c0000000-0000-0000-0000-000000000002', '7a000000-0000-0000-0000-000000000003',
     'B-2024-002', NULL, 'a0000000-0000-0000-0000-000000000001', '2024-05-03T22:10:00');

INSERT INTO lb_lg_inspection_result (id, name, sort) VALUES
    ('OK', 'Vehicle OK', 1),
    ('NOK', 'Vehicle not OK', 2);

INSERT INTO lb_lg_vehicle_inspection (gatehouse_id, licence_plate, arrival, carrier, driver, spedition, inspection_required) VALUES
    ('a1000000-0000-0000-0000-000000000001', 'LJ 123-AB', '2024-05-06T06:45:00', 'Trans Alpe', 'Janez Kranjc', 'Spedit One', 1),
    ('a1000000-0000-0000-0000-000000000002', 'MB 456-CD', '2024-05-06T07:20:00', 'Cargo Nord', 'Luka Zupan', 'Spedit Two', 0);

INSERT INTO lb_lg_truck_load (gatehouse_id, truck_load_check_id, truck_load_info_id, factory_position, shipment_no, truck_id,
                              truck_lp, semitrailer_lp, arrival, carrier, driver, gps_tracker_mandatory) VALUES
    ('a2000000-0000-0000-0000-000000000001', NULL, 'a3000000-0000-0000-0000-000000000001', 'Dock 1', 'SH-5001', 'T-17',
     'CE 111-AA', 'CE 111-PP', '2024-05-06T08:00:00', 'Trans Alpe', 'Miha Golob', 1),
    ('a2000000-0000-0000-0000-000000000002', NULL, 'a3000000-0000-0000-0000-000000000002', 'Dock 2', 'SH-5002', 'T-23',
     'KP 222-BB', 'KP 222-PP', '2024-05-06T08:30:00', 'Cargo Nord', 'Tina Bizjak', 0);
