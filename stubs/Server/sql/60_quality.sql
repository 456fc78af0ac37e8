-- Stand-in for the ERP back end that cannot be had: LORBELIA's quality checks (production
-- controls = module 1, final quality checklist = 6, additional controls = 15). Served by
-- LorbeliaQuality.cs. Factories, operators and production orders are those of
-- sql/50_technical.sql (lb_tm_factory, lb_tm_operator, lb_tm_prod_order).
-- Ids: check types ca..., check sets cb..., set items cc..., SQL commands cd..., checks ce...,
-- check details cf...

---------------------------------------------------------------------------------------------------
-- Tables
---------------------------------------------------------------------------------------------------

-- What quality checks show of a production order beyond lb_tm_prod_order.
CREATE TABLE lb_qc_prod_order (
    prod_order_id   TEXT PRIMARY KEY,
    sales_order_no  TEXT,
    production_line TEXT,
    material_desc   TEXT
);

CREATE TABLE lb_qc_check_type (
    id         TEXT PRIMARY KEY,
    factory_id TEXT NOT NULL,
    module     INTEGER NOT NULL,
    name       TEXT NOT NULL,
    sort       INTEGER NOT NULL DEFAULT 0
);

-- A set of check items: for a check type and material (NULL: any material) in a period (modules 1
-- and 6), or picked by name (module 15). tolerance: the +/- of the thickness ranges.
CREATE TABLE lb_qc_check_set (
    id            TEXT PRIMARY KEY,
    factory_id    TEXT NOT NULL,
    module        INTEGER NOT NULL,
    check_type_id TEXT,
    material      TEXT,
    valid_from    TEXT,
    valid_to      TEXT,
    name          TEXT NOT NULL,
    tolerance     REAL
);

-- The SQL commands that checks send back to the server: type L (lookup list), R (range: from, to),
-- V (calculated value). #HeadID# is the check's ID, #CODE# the value of the item CODE as an SQL
-- literal; the app fills both in.
CREATE TABLE lb_qc_sql (
    id          TEXT PRIMARY KEY,
    type        TEXT NOT NULL,
    key_field   TEXT,
    list_fields TEXT,
    command     TEXT NOT NULL
);

-- editor_type: 0 separator, 1 number, 2 text, 3 lookup, 4 date, 5 state, 6 calculated.
CREATE TABLE lb_qc_check_set_item (
    id           TEXT PRIMARY KEY,
    check_set_id TEXT NOT NULL REFERENCES lb_qc_check_set(id),
    sort         INTEGER NOT NULL,
    code         TEXT,
    name         TEXT,
    editor_type  INTEGER NOT NULL,
    value_sql_id TEXT REFERENCES lb_qc_sql(id),
    range_sql_id TEXT REFERENCES lb_qc_sql(id)
);

CREATE TABLE lb_qc_check (
    id                      TEXT PRIMARY KEY,
    module                  INTEGER NOT NULL,
    factory_id              TEXT NOT NULL,
    prod_order_id           TEXT,
    check_type_id           TEXT,
    operator_id             TEXT,
    date_of_check           TEXT,
    used_check_set_id       TEXT REFERENCES lb_qc_check_set(id),
    note                    TEXT,
    info1                   TEXT,
    info2                   TEXT,
    check_result            INTEGER NOT NULL DEFAULT 0,
    user_id                 TEXT,
    when_inserted           TEXT NOT NULL,
    can_edit_after_24_hours INTEGER NOT NULL DEFAULT 0
);

-- The items of the check's set, copied when the check is made, with their values (text as the app
-- sends it) and ranges.
CREATE TABLE lb_qc_check_detail (
    id           TEXT PRIMARY KEY,
    check_id     TEXT NOT NULL REFERENCES lb_qc_check(id),
    sort         INTEGER NOT NULL,
    code         TEXT,
    name         TEXT,
    editor_type  INTEGER NOT NULL,
    value_sql_id TEXT,
    range_sql_id TEXT,
    value        TEXT,
    range_from   REAL,
    range_to     REAL
);

-- The values that the lookup commands list.
CREATE TABLE lb_qc_lookup (
    list_code TEXT NOT NULL,
    value     TEXT NOT NULL,
    sort      INTEGER NOT NULL DEFAULT 0,
    PRIMARY KEY (list_code, value)
);

CREATE TABLE lb_qc_measurement_position (
    id   TEXT PRIMARY KEY,
    name TEXT NOT NULL,
    sort INTEGER NOT NULL DEFAULT 0
);

---------------------------------------------------------------------------------------------------
-- Seed
---------------------------------------------------------------------------------------------------

INSERT INTO lb_qc_prod_order (prod_order_id, sales_order_no, production_line, material_desc) VALUES
    ('d0000000-0000-0000-0000-000000000001', 'SO-5001', 'Line 1', 'Sandwich panel, mineral wool core, 100 mm'),
    ('d0000000-0000-0000-0000-000000000002', 'SO-5002', 'Line 1', 'Sandwich panel, mineral wool core, 120 mm'),
    ('d0000000-0000-0000-0000-000000000003', 'SO-5003', 'Line 2', 'Roof panel, 80 mm'),
    ('d0000000-0000-0000-0000-000000000004', 'SO-6001', 'Line 3', 'Wall panel, 60 mm');

INSERT INTO lb_qc_check_type (id, factory_id, module, name, sort) VALUES
    ('ca000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 1, 'Thickness and appearance', 1),
    ('ca000000-0000-0000-0000-000000000002', 'f0000000-0000-0000-0000-000000000001', 1, 'Compression test', 2),
    ('ca000000-0000-0000-0000-000000000003', 'f0000000-0000-0000-0000-000000000001', 6, 'Final inspection', 1);

INSERT INTO lb_qc_check_set (id, factory_id, module, check_type_id, material, valid_from, valid_to, name, tolerance) VALUES
    ('cb000000-0000-0000-0000-000000000001', 'f0000000-0000-0000-0000-000000000001', 1, 'ca000000-0000-0000-0000-000000000001',
     NULL, '2020-01-01T00:00:00', NULL, 'Panel thickness and appearance', 2),
    ('cb000000-0000-0000-0000-000000000002', 'f0000000-0000-0000-0000-000000000001', 6, 'ca000000-0000-0000-0000-000000000003',
     NULL, '2020-01-01T00:00:00', NULL, 'Final checklist', NULL),
    ('cb000000-0000-0000-0000-000000000003', 'f0000000-0000-0000-0000-000000000001', 15, NULL,
     NULL, NULL, NULL, 'Packaging control', NULL),
    ('cb000000-0000-0000-0000-000000000004', 'f0000000-0000-0000-0000-000000000001', 15, NULL,
     NULL, NULL, NULL, 'Label control', NULL);

INSERT INTO lb_qc_sql (id, type, key_field, list_fields, command) VALUES
    ('cd000000-0000-0000-0000-000000000001', 'L', 'value', 'value',
     'SELECT value FROM lb_qc_lookup WHERE list_code = ''THICKNESS'' ORDER BY sort'),
    ('cd000000-0000-0000-0000-000000000002', 'L', 'value', 'value',
     'SELECT value FROM lb_qc_lookup WHERE list_code = ''COLOUR'' ORDER BY sort'),
    ('cd000000-0000-0000-0000-000000000003', 'R', NULL, 'RangeFrom, RangeTo',
     'SELECT #NOMINAL# - s.tolerance AS RangeFrom, #NOMINAL# + s.tolerance AS RangeTo FROM lb_qc_check c JOIN lb_qc_check_set s ON s.id = c.used_check_set_id WHERE c.id = ''#HeadID#'''),
    ('cd000000-0000-0000-0000-000000000004', 'V', NULL, 'Value',
     'SELECT ROUND((#THICK1# + #THICK2#) / 2.0, 2)'),
    ('cd000000-0000-0000-0000-000000000005', 'L', 'name', 'name',
     'SELECT name FROM lb_qc_measurement_position ORDER BY sort'),
    ('cd000000-0000-0000-0000-000000000006', 'R', NULL, 'RangeFrom, RangeTo',
     'SELECT 95, 105'),
    ('cd000000-0000-0000-0000-000000000007', 'V', NULL, 'Value',
     'SELECT #PIECES# - #DAMAGED#');

-- Production controls: an item of every editor type.
INSERT INTO lb_qc_check_set_item (id, check_set_id, sort, code, name, editor_type, value_sql_id, range_sql_id) VALUES
    ('cc000000-0000-0000-0000-000000000101', 'cb000000-0000-0000-0000-000000000001', 1, 'SEP1', 'Dimensions', 0, NULL, NULL),
    ('cc000000-0000-0000-0000-000000000102', 'cb000000-0000-0000-0000-000000000001', 2, 'NOMINAL', 'Nominal thickness (mm)', 3, 'cd000000-0000-0000-0000-000000000001', NULL),
    ('cc000000-0000-0000-0000-000000000103', 'cb000000-0000-0000-0000-000000000001', 3, 'THICK1', 'Thickness left (mm)', 1, NULL, 'cd000000-0000-0000-0000-000000000003'),
    ('cc000000-0000-0000-0000-000000000104', 'cb000000-0000-0000-0000-000000000001', 4, 'THICK2', 'Thickness right (mm)', 1, NULL, 'cd000000-0000-0000-0000-000000000003'),
    ('cc000000-0000-0000-0000-000000000105', 'cb000000-0000-0000-0000-000000000001', 5, 'THICKAVG', 'Average thickness (mm)', 6, 'cd000000-0000-0000-0000-000000000004', NULL),
    ('cc000000-0000-0000-0000-000000000106', 'cb000000-0000-0000-0000-000000000001', 6, 'SEP2', 'Appearance', 0, NULL, NULL),
    ('cc000000-0000-0000-0000-000000000107', 'cb000000-0000-0000-0000-000000000001', 7, 'SURFACE', 'Surface without damage', 5, NULL, NULL),
    ('cc000000-0000-0000-0000-000000000108', 'cb000000-0000-0000-0000-000000000001', 8, 'COLOUR', 'Colour', 3, 'cd000000-0000-0000-0000-000000000002', NULL),
    ('cc000000-0000-0000-0000-000000000109', 'cb000000-0000-0000-0000-000000000001', 9, 'REMARK', 'Remark', 2, NULL, NULL),
    ('cc000000-0000-0000-0000-000000000110', 'cb000000-0000-0000-0000-000000000001', 10, 'SAMPLED', 'Sample taken at', 4, NULL, NULL);

-- Final quality checklist
INSERT INTO lb_qc_check_set_item (id, check_set_id, sort, code, name, editor_type, value_sql_id, range_sql_id) VALUES
    ('cc000000-0000-0000-0000-000000000201', 'cb000000-0000-0000-0000-000000000002', 1, 'LABELS', 'Labels complete', 5, NULL, NULL),
    ('cc000000-0000-0000-0000-000000000202', 'cb000000-0000-0000-0000-000000000002', 2, 'LENGTH', 'Panel length (% of nominal)', 1, NULL, 'cd000000-0000-0000-0000-000000000006'),
    ('cc000000-0000-0000-0000-000000000203', 'cb000000-0000-0000-0000-000000000002', 3, 'POSITION', 'Measured at', 3, 'cd000000-0000-0000-0000-000000000005', NULL),
    ('cc000000-0000-0000-0000-000000000204', 'cb000000-0000-0000-0000-000000000002', 4, 'NOTE', 'Findings', 2, NULL, NULL);

-- Additional controls
INSERT INTO lb_qc_check_set_item (id, check_set_id, sort, code, name, editor_type, value_sql_id, range_sql_id) VALUES
    ('cc000000-0000-0000-0000-000000000301', 'cb000000-0000-0000-0000-000000000003', 1, 'PIECES', 'Pieces in package', 1, NULL, NULL),
    ('cc000000-0000-0000-0000-000000000302', 'cb000000-0000-0000-0000-000000000003', 2, 'DAMAGED', 'Damaged pieces', 1, NULL, NULL),
    ('cc000000-0000-0000-0000-000000000303', 'cb000000-0000-0000-0000-000000000003', 3, 'GOOD', 'Good pieces', 6, 'cd000000-0000-0000-0000-000000000007', NULL),
    ('cc000000-0000-0000-0000-000000000304', 'cb000000-0000-0000-0000-000000000003', 4, 'WRAPPED', 'Wrapping intact', 5, NULL, NULL),
    ('cc000000-0000-0000-0000-000000000401', 'cb000000-0000-0000-0000-000000000004', 1, 'READABLE', 'Label readable', 5, NULL, NULL),
    ('cc000000-0000-0000-0000-000000000402', 'cb000000-0000-0000-0000-000000000004', 2, 'PRINTED', 'Printed at', 4, NULL, NULL);

INSERT INTO lb_qc_lookup (list_code, value, sort) VALUES
    ('THICKNESS', '60', 1), ('THICKNESS', '80', 2), ('THICKNESS', '100', 3), ('THICKNESS', '120', 4),
    ('COLOUR', 'RAL 9002', 1), ('COLOUR', 'RAL 9006', 2), ('COLOUR', 'RAL 7016', 3);

INSERT INTO lb_qc_measurement_position (id, name, sort) VALUES
    ('L', 'Left edge', 1),
    ('C', 'Centre', 2),
    ('R', 'Right edge', 3);

-- The admin's checks: twelve production controls (more than one page of ten), two final
-- checklists, two additional controls; all made now, so they can still be edited.
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 12)
INSERT INTO lb_qc_check (id, module, factory_id, prod_order_id, check_type_id, operator_id, date_of_check, used_check_set_id,
                         note, check_result, user_id, when_inserted)
SELECT printf('ce000000-0000-0000-0000-%012d', i), 1, 'f0000000-0000-0000-0000-000000000001',
       printf('d0000000-0000-0000-0000-%012d', 1 + (i - 1) % 3), 'ca000000-0000-0000-0000-000000000001',
       printf('e0000000-0000-0000-0000-%012d', 1 + (i - 1) % 2),
       strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', printf('-%d hours', i * 6)),
       'cb000000-0000-0000-0000-000000000001', NULL, 0, 'a0000000-0000-0000-0000-000000000001',
       strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime')
FROM n;

INSERT INTO lb_qc_check (id, module, factory_id, prod_order_id, check_type_id, operator_id, date_of_check, used_check_set_id,
                         note, info1, info2, check_result, user_id, when_inserted) VALUES
    ('ce000000-0000-0000-0000-000000000601', 6, 'f0000000-0000-0000-0000-000000000001', 'd0000000-0000-0000-0000-000000000001',
     'ca000000-0000-0000-0000-000000000003', 'e0000000-0000-0000-0000-000000000001', strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-2 hours'),
     'cb000000-0000-0000-0000-000000000002', 'Shipment SH-5001', NULL, NULL, 1, 'a0000000-0000-0000-0000-000000000001',
     strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime')),
    ('ce000000-0000-0000-0000-000000000602', 6, 'f0000000-0000-0000-0000-000000000001', 'd0000000-0000-0000-0000-000000000002',
     'ca000000-0000-0000-0000-000000000003', 'e0000000-0000-0000-0000-000000000002', strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-26 hours'),
     'cb000000-0000-0000-0000-000000000002', NULL, NULL, NULL, 0, 'a0000000-0000-0000-0000-000000000001',
     strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime')),
    ('ce000000-0000-0000-0000-000000001501', 15, 'f0000000-0000-0000-0000-000000000001', NULL,
     NULL, 'e0000000-0000-0000-0000-000000000001', strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-1 hours'),
     'cb000000-0000-0000-0000-000000000003', NULL, 'Pallet 17', 'Dock 1', 0, 'a0000000-0000-0000-0000-000000000001',
     strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime')),
    ('ce000000-0000-0000-0000-000000001502', 15, 'f0000000-0000-0000-0000-000000000001', NULL,
     NULL, 'e0000000-0000-0000-0000-000000000002', strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-5 hours'),
     'cb000000-0000-0000-0000-000000000004', NULL, NULL, NULL, 0, 'a0000000-0000-0000-0000-000000000001',
     strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime'));

-- Each check gets the items of its set.
INSERT INTO lb_qc_check_detail (id, check_id, sort, code, name, editor_type, value_sql_id, range_sql_id)
SELECT 'cf' || substr(i.id, 31, 6) || '-0000-0000-0000-' || substr(c.id, 25, 12), c.id, i.sort, i.code, i.name, i.editor_type,
       i.value_sql_id, i.range_sql_id
FROM lb_qc_check c JOIN lb_qc_check_set_item i ON i.check_set_id = c.used_check_set_id;

-- Values of the newest production control and the first final checklist.
UPDATE lb_qc_check_detail SET value = '100' WHERE check_id = 'ce000000-0000-0000-0000-000000000001' AND code = 'NOMINAL';
UPDATE lb_qc_check_detail SET value = '99.5', range_from = 98, range_to = 102 WHERE check_id = 'ce000000-0000-0000-0000-000000000001' AND code = 'THICK1';
UPDATE lb_qc_check_detail SET value = '100.5', range_from = 98, range_to = 102 WHERE check_id = 'ce000000-0000-0000-0000-000000000001' AND code = 'THICK2';
UPDATE lb_qc_check_detail SET value = '100' WHERE check_id = 'ce000000-0000-0000-0000-000000000001' AND code = 'THICKAVG';
UPDATE lb_qc_check_detail SET value = '1' WHERE check_id = 'ce000000-0000-0000-0000-000000000001' AND code = 'SURFACE';
UPDATE lb_qc_check_detail SET value = '1' WHERE check_id = 'ce000000-0000-0000-0000-000000000601' AND code = 'LABELS';
UPDATE lb_qc_check_detail SET value = 'Centre' WHERE check_id = 'ce000000-0000-0000-0000-000000000601' AND code = 'POSITION';
