-- Stand-in for the ERP back end that cannot be had: LORBELIA's projects, quotations and report
-- printing, served by LorbeliaProjects.cs. Tables, then the rows the project, quotation and print
-- jobs start with. Runs after schema.sql, seed.sql and 10_contacts.sql: customers, suppliers and
-- persons are the contacts area's (lb_company, lb_person), branches are the sales offices of the
-- claims area (lb_ec_company of 30_claims.sql, which runs later: divisions name them by id only),
-- statuses go into lb_status (schema.sql).
-- Ids of this file carry 0020 in their fourth group. Dates are stored as yyyy-MM-ddTHH:mm:ss.

---------------------------------------------------------------------------------------------------
-- Tables
---------------------------------------------------------------------------------------------------

-- Divisions of a branch, territories of a division.
CREATE TABLE lb_pq_division (
    id        TEXT PRIMARY KEY,
    branch_id TEXT NOT NULL,
    name      TEXT NOT NULL
);

CREATE TABLE lb_pq_territory (
    id          TEXT PRIMARY KEY,
    division_id TEXT NOT NULL REFERENCES lb_pq_division(id),
    name        TEXT NOT NULL
);

-- Salesmen are persons (lb_person) working in a territory.
CREATE TABLE lb_pq_salesman (
    person_id    TEXT PRIMARY KEY,
    territory_id TEXT NOT NULL REFERENCES lb_pq_territory(id)
);

CREATE TABLE lb_pq_specifier (
    id           TEXT PRIMARY KEY,
    territory_id TEXT NOT NULL REFERENCES lb_pq_territory(id),
    name         TEXT NOT NULL
);

CREATE TABLE lb_pq_project (
    id              TEXT PRIMARY KEY,
    sap_code        TEXT NOT NULL,
    name            TEXT NOT NULL,
    internal_desc   TEXT,
    realisation     TEXT,
    country         TEXT,
    territory_id    TEXT REFERENCES lb_pq_territory(id),
    salesman_id     TEXT,
    specifier_id    TEXT REFERENCES lb_pq_specifier(id),
    technician      TEXT,
    cs              TEXT,
    status_id       TEXT REFERENCES lb_status(id),
    chance          INTEGER NOT NULL DEFAULT 0,
    est_oi_month    TEXT,
    est_sales_month TEXT,
    follow_up_date  TEXT,
    reasons         TEXT,
    building_use    TEXT,
    develop_nature  TEXT
);

CREATE TABLE lb_pq_project_product (
    id           TEXT PRIMARY KEY,
    project_id   TEXT NOT NULL REFERENCES lb_pq_project(id),
    product_type TEXT NOT NULL,
    name         TEXT NOT NULL DEFAULT '',
    description  TEXT,
    quantity     REAL NOT NULL DEFAULT 0,
    ks_specified INTEGER NOT NULL DEFAULT 0
);

-- The quotation header; the territory gives its division and branch.
CREATE TABLE lb_pq_quotation (
    id                  TEXT PRIMARY KEY,
    doc_no              TEXT NOT NULL,
    ext_doc_no          TEXT,
    can_edit            INTEGER NOT NULL DEFAULT 1,
    status_id           TEXT REFERENCES lb_status(id),
    status_description  TEXT,
    customer_id         TEXT,
    payer_id            TEXT,
    bill_to_party_id    TEXT,
    cust_contact_id     TEXT,
    salesman_id         TEXT,
    project_id          TEXT REFERENCES lb_pq_project(id),
    cust_service_id     TEXT,
    project_engineer_id TEXT,
    supplier_id         TEXT,
    territory_id        TEXT REFERENCES lb_pq_territory(id),
    delivery_area       TEXT,
    delivery_place      TEXT,
    delivery_detail     TEXT,
    delivery_condition  TEXT,
    issue_date          TEXT,
    validity            INTEGER NOT NULL DEFAULT 0,
    due_date            TEXT,
    price_validity      TEXT,
    follow_up_date      TEXT,
    payment_condition   TEXT,
    currency            TEXT,
    base_sum            REAL NOT NULL DEFAULT 0,
    vat_sum             REAL NOT NULL DEFAULT 0,
    rounding            REAL NOT NULL DEFAULT 0,
    total_price         REAL NOT NULL DEFAULT 0,
    transport_cost      REAL NOT NULL DEFAULT 0,
    est_delivery_month  TEXT,
    is_key_quotation    INTEGER NOT NULL DEFAULT 0,
    when_updated        TEXT
);

CREATE TABLE lb_pq_quotation_row (
    id               TEXT PRIMARY KEY,
    quotation_id     TEXT NOT NULL REFERENCES lb_pq_quotation(id),
    line             INTEGER NOT NULL,
    pp_line          INTEGER NOT NULL DEFAULT 0,
    kit_line         INTEGER NOT NULL DEFAULT 0,
    option           TEXT,
    section          TEXT,
    material         TEXT,
    supplier_id      TEXT,
    supply_type      TEXT,
    quantity         REAL NOT NULL DEFAULT 0,
    uom              TEXT,
    unit_price       REAL NOT NULL DEFAULT 0,
    total_price      REAL NOT NULL DEFAULT 0,
    recomended_price REAL NOT NULL DEFAULT 0,
    discount         REAL NOT NULL DEFAULT 0,
    transfer_cost    REAL NOT NULL DEFAULT 0,
    currency         TEXT,
    status           TEXT,
    description      TEXT,
    material_mask    TEXT
);

-- Reports: the parameters each report asks for (Type 1 text, 2 number, 3 yes/no, 4 date,
-- 5 lookup, 7 memo); a lookup lists what its stored SQL command (lb_pq_report_sql) returns.
CREATE TABLE lb_pq_report_sql (
    id      TEXT PRIMARY KEY,
    command TEXT NOT NULL
);

CREATE TABLE lb_pq_report_parameter (
    id          TEXT PRIMARY KEY,
    report_name TEXT NOT NULL,
    sequence    INTEGER NOT NULL,
    code        TEXT NOT NULL,
    type        INTEGER NOT NULL,
    name        TEXT NOT NULL,
    sql_id      TEXT REFERENCES lb_pq_report_sql(id),
    value       TEXT,
    ask         INTEGER NOT NULL DEFAULT 1
);

CREATE TABLE lb_pq_report_logo (
    name TEXT PRIMARY KEY
);

-- The PDFs made by ReportRequest, kept under the request's ID for ReportRequestChunk.
CREATE TABLE lb_pq_report_file (
    id          TEXT PRIMARY KEY,
    user_id     TEXT,
    report_name TEXT,
    file_name   TEXT,
    parameters  TEXT,
    data        BLOB NOT NULL,
    created_at  TEXT NOT NULL
);

---------------------------------------------------------------------------------------------------
-- Rows
---------------------------------------------------------------------------------------------------

-- Project statuses (entity 8030) and quotation statuses (entity 8500); a parameter below 20 is an
-- open quotation, which needs a follow-up date within the next 90 days.
INSERT INTO lb_status (id, entity, code, name, sort, color, parameter, restricted) VALUES
    ('d9000000-0000-0000-0020-000000008031', 8030, 'O', 'Opportunity', 1, '#1F4E8C', 10, 0),
    ('d9000000-0000-0000-0020-000000008032', 8030, 'P', 'Planning',    2, '#E69500', 10, 0),
    ('d9000000-0000-0000-0020-000000008033', 8030, 'R', 'Realisation', 3, '#2E8B57', 20, 0),
    ('d9000000-0000-0000-0020-000000008034', 8030, 'F', 'Finished',    4, '#808080', 30, 0),
    ('d9000000-0000-0000-0020-000000008501', 8500, 'N', 'New',         1, '#1F4E8C', 10, 0),
    ('d9000000-0000-0000-0020-000000008502', 8500, 'O', 'Offered',     2, '#E69500', 15, 0),
    ('d9000000-0000-0000-0020-000000008503', 8500, 'W', 'Won',         3, '#2E8B57', 20, 0),
    ('d9000000-0000-0000-0020-000000008504', 8500, 'L', 'Lost',        4, '#B22222', 30, 0);

-- A second report language.
INSERT OR IGNORE INTO lb_lang (id, code, name) VALUES (2, 'de', 'German');

-- A user with the project and quotation searches who may not print (CanGeneratePDF false).
INSERT INTO lb_user (id, login, password, name, lang_id, is_locked, can_generate_pdf) VALUES
    ('a0000000-0000-0000-0020-000000000001', 'noprint', 'noprint', 'No Print', 1, 0, 0);
INSERT INTO lb_user_right (user_id, HasRightProjectSearch, HasRightQuotationSearch) VALUES
    ('a0000000-0000-0000-0020-000000000001', 1, 1);

-- Branches North (e1...01) and South (e1...02) of the claims area.
INSERT INTO lb_pq_division (id, branch_id, name) VALUES
    ('d1000000-0000-0000-0020-000000000001', 'e1000000-0000-0000-0000-000000000001', 'Panels North'),
    ('d1000000-0000-0000-0020-000000000002', 'e1000000-0000-0000-0000-000000000001', 'Insulation North'),
    ('d1000000-0000-0000-0020-000000000003', 'e1000000-0000-0000-0000-000000000002', 'Panels South');

INSERT INTO lb_pq_territory (id, division_id, name) VALUES
    ('d2000000-0000-0000-0020-000000000001', 'd1000000-0000-0000-0020-000000000001', 'Bohemia'),
    ('d2000000-0000-0000-0020-000000000002', 'd1000000-0000-0000-0020-000000000001', 'Saxony'),
    ('d2000000-0000-0000-0020-000000000003', 'd1000000-0000-0000-0020-000000000002', 'Silesia'),
    ('d2000000-0000-0000-0020-000000000004', 'd1000000-0000-0000-0020-000000000003', 'Moravia');

-- The salesmen, customer service and project engineers are persons of the contacts area.
INSERT INTO lb_person (id, first_name, last_name, contact_type, position, city, country_id, phone, mobile, email, common_lang) VALUES
    ('d4000000-0000-0000-0020-000000000001', 'Petr',   'Černý',   'Employee', 'Salesman',          'Praha',   'c0000000-0000-0000-0000-000000000001', '+420 221 100 201', '+420 604 100 201', 'petr.cerny@lorbelia.example',   'CS'),
    ('d4000000-0000-0000-0020-000000000002', 'Markus', 'Schulz',  'Employee', 'Salesman',          'Dresden', 'c0000000-0000-0000-0000-000000000002', '+49 351 100 202',  '+49 171 100 202',  'markus.schulz@lorbelia.example', 'DE'),
    ('d4000000-0000-0000-0020-000000000003', 'Tereza', 'Veselá',  'Employee', 'Salesman',          'Brno',    'c0000000-0000-0000-0000-000000000001', '+420 541 100 203', '+420 604 100 203', 'tereza.vesela@lorbelia.example', 'CS'),
    ('d4000000-0000-0000-0020-000000000004', 'Lucie',  'Malá',    'Employee', 'Customer service',  'Praha',   'c0000000-0000-0000-0000-000000000001', '+420 221 100 204', NULL,               'lucie.mala@lorbelia.example',    'CS'),
    ('d4000000-0000-0000-0020-000000000005', 'Martin', 'Dvořák',  'Employee', 'Project engineer',  'Praha',   'c0000000-0000-0000-0000-000000000001', '+420 221 100 205', '+420 604 100 205', 'martin.dvorak@lorbelia.example', 'CS');

INSERT INTO lb_pq_salesman (person_id, territory_id) VALUES
    ('d4000000-0000-0000-0020-000000000001', 'd2000000-0000-0000-0020-000000000001'),
    ('d4000000-0000-0000-0020-000000000002', 'd2000000-0000-0000-0020-000000000002'),
    ('d4000000-0000-0000-0020-000000000003', 'd2000000-0000-0000-0020-000000000004');

INSERT INTO lb_pq_specifier (id, territory_id, name) VALUES
    ('d3000000-0000-0000-0020-000000000001', 'd2000000-0000-0000-0020-000000000001', 'Atelier Horák'),
    ('d3000000-0000-0000-0020-000000000002', 'd2000000-0000-0000-0020-000000000001', 'Studio Praha Architects'),
    ('d3000000-0000-0000-0020-000000000003', 'd2000000-0000-0000-0020-000000000002', 'Planungsbüro Meier'),
    ('d3000000-0000-0000-0020-000000000004', 'd2000000-0000-0000-0020-000000000004', 'Brno Design Office');

-- Projects: five with every field, then 56 more, so that the project list has two pages (of 50).
INSERT INTO lb_pq_project (id, sap_code, name, internal_desc, realisation, country, territory_id, salesman_id, specifier_id, technician,
                           cs, status_id, chance, est_oi_month, est_sales_month, follow_up_date, reasons, building_use, develop_nature) VALUES
    ('d5000000-0000-0000-0020-000000000001', 'P-24-0001', 'Logistics Centre Praha East', 'Two halls with offices', '2025 - 2026', 'Czech Republic',
     'd2000000-0000-0000-0020-000000000001', 'd4000000-0000-0000-0020-000000000001', 'd3000000-0000-0000-0020-000000000001', 'Karel Beneš',
     'Lucie Malá', 'd9000000-0000-0000-0020-000000008032', 60, '06/25', '09/25', strftime('%Y-%m-%dT00:00:00', 'now', '+20 days'),
     'Price and delivery time', 'Logistics', 'New building'),
    ('d5000000-0000-0000-0020-000000000002', 'P-24-0002', 'Cold Store Dresden', 'Cold store with freezer rooms', '2025', 'Germany',
     'd2000000-0000-0000-0020-000000000002', 'd4000000-0000-0000-0020-000000000002', 'd3000000-0000-0000-0020-000000000003', 'Jens Vogel',
     'Lucie Malá', 'd9000000-0000-0000-0020-000000008031', 30, '08/25', '11/25', strftime('%Y-%m-%dT00:00:00', 'now', '+45 days'),
     NULL, 'Food industry', 'New building'),
    ('d5000000-0000-0000-0020-000000000003', 'P-24-0003', 'School Gym Brno', NULL, '2024 - 2025', 'Czech Republic',
     'd2000000-0000-0000-0020-000000000004', 'd4000000-0000-0000-0020-000000000003', 'd3000000-0000-0000-0020-000000000004', 'Karel Beneš',
     NULL, 'd9000000-0000-0000-0020-000000008033', 90, '01/25', '03/25', NULL, NULL, 'Sport', 'Reconstruction'),
    ('d5000000-0000-0000-0020-000000000004', 'P-24-0004', 'Warehouse Ostrava', 'Extension of the existing hall', '2026', 'Czech Republic',
     'd2000000-0000-0000-0020-000000000001', 'd4000000-0000-0000-0020-000000000001', 'd3000000-0000-0000-0020-000000000002', NULL,
     NULL, 'd9000000-0000-0000-0020-000000008031', 20, '03/26', '06/26', strftime('%Y-%m-%dT00:00:00', 'now', '+60 days'),
     'Waiting for the building permit', 'Logistics', 'Extension'),
    ('d5000000-0000-0000-0020-000000000005', 'P-23-0105', 'Office Building Leipzig', NULL, '2024', 'Germany',
     'd2000000-0000-0000-0020-000000000002', 'd4000000-0000-0000-0020-000000000002', NULL, 'Jens Vogel',
     NULL, 'd9000000-0000-0000-0020-000000008034', 100, '02/24', '05/24', NULL, NULL, 'Offices', 'New building');

INSERT INTO lb_pq_project (id, sap_code, name, country, territory_id, salesman_id, specifier_id, status_id, chance, est_oi_month, est_sales_month)
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 56)
SELECT printf('d5000000-0000-0000-0020-%012d', 100 + i),
       printf('P-25-%04d', i),
       printf('Hall %02d ', i) || CASE i % 3 WHEN 0 THEN 'Plzeň' WHEN 1 THEN 'Liberec' ELSE 'Jihlava' END,
       'Czech Republic',
       CASE i % 2 WHEN 0 THEN 'd2000000-0000-0000-0020-000000000001' ELSE 'd2000000-0000-0000-0020-000000000004' END,
       CASE i % 2 WHEN 0 THEN 'd4000000-0000-0000-0020-000000000001' ELSE 'd4000000-0000-0000-0020-000000000003' END,
       CASE i % 2 WHEN 0 THEN 'd3000000-0000-0000-0020-000000000002' ELSE NULL END,
       CASE i % 4 WHEN 0 THEN 'd9000000-0000-0000-0020-000000008031' WHEN 1 THEN 'd9000000-0000-0000-0020-000000008032'
                  WHEN 2 THEN 'd9000000-0000-0000-0020-000000008033' ELSE 'd9000000-0000-0000-0020-000000008034' END,
       10 * (i % 10),
       printf('%02d/25', 1 + i % 12),
       printf('%02d/26', 1 + i % 12)
FROM n;

INSERT INTO lb_pq_project_product (id, project_id, product_type, name, description, quantity, ks_specified) VALUES
    ('d6000000-0000-0000-0020-000000000001', 'd5000000-0000-0000-0020-000000000001', 'Wall panel', 'PU 100', 'RAL 9002, hall A and B', 4200, 1),
    ('d6000000-0000-0000-0020-000000000002', 'd5000000-0000-0000-0020-000000000001', 'Roof panel', 'MW 150', NULL, 6800, 0),
    ('d6000000-0000-0000-0020-000000000003', 'd5000000-0000-0000-0020-000000000001', 'Fire wall', '', 'EI 60 between the halls', 350.5, 1),
    ('d6000000-0000-0000-0020-000000000004', 'd5000000-0000-0000-0020-000000000002', 'Cold store panel', 'PIR 200', 'Freezer rooms -25 °C', 2500, 1),
    ('d6000000-0000-0000-0020-000000000005', 'd5000000-0000-0000-0020-000000000003', 'Wall panel', 'MW 100', NULL, 900, 0);

-- Quotations: four with every field (two of project P-24-0001), then 52 more, so that the
-- quotation list has two pages (of 50).
INSERT INTO lb_pq_quotation (id, doc_no, ext_doc_no, can_edit, status_id, status_description, customer_id, payer_id, bill_to_party_id,
                             cust_contact_id, salesman_id, project_id, cust_service_id, project_engineer_id, supplier_id, territory_id,
                             delivery_area, delivery_place, delivery_detail, delivery_condition, issue_date, validity, due_date,
                             price_validity, follow_up_date, payment_condition, currency, base_sum, vat_sum, rounding, total_price,
                             transport_cost, est_delivery_month, is_key_quotation, when_updated) VALUES
    ('d7000000-0000-0000-0020-000000000001', 'QT-2024-0001', 'ALPHA-PO-77', 1, 'd9000000-0000-0000-0020-000000008502', 'Sent to the customer',
     'c1000000-0000-0000-0000-000000000001', 'c1000000-0000-0000-0000-000000000001', 'c1000000-0000-0000-0000-000000000001',
     'c2000000-0000-0000-0000-000000000001', 'd4000000-0000-0000-0020-000000000001', 'd5000000-0000-0000-0020-000000000001',
     'd4000000-0000-0000-0020-000000000004', 'd4000000-0000-0000-0020-000000000005', 'c1000000-0000-0000-0000-000000000002',
     'd2000000-0000-0000-0020-000000000001', 'Praha', 'Praha 9 - Horní Počernice', 'Crane on site', 'DAP',
     strftime('%Y-%m-%dT00:00:00', 'now', '-10 days'), 30, strftime('%Y-%m-%dT00:00:00', 'now', '+20 days'),
     strftime('%Y-%m-%dT00:00:00', 'now', '+50 days'), strftime('%Y-%m-%dT00:00:00', 'now', '+14 days'), '30 days net', 'EUR',
     198500, 41685, 0.4, 240185.4, 3200, strftime('%m/', 'now', '+3 months') || substr(strftime('%Y', 'now', '+3 months'), 3), 1, strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-1 days')),
    ('d7000000-0000-0000-0020-000000000002', 'QT-2024-0002', NULL, 1, 'd9000000-0000-0000-0020-000000008501', NULL,
     'c1000000-0000-0000-0000-000000000002', 'c1000000-0000-0000-0000-000000000002', NULL,
     'c2000000-0000-0000-0000-000000000003', 'd4000000-0000-0000-0020-000000000001', 'd5000000-0000-0000-0020-000000000001',
     NULL, NULL, NULL,
     'd2000000-0000-0000-0020-000000000001', 'Praha', NULL, NULL, 'EXW',
     strftime('%Y-%m-%dT00:00:00', 'now', '-3 days'), 60, strftime('%Y-%m-%dT00:00:00', 'now', '+57 days'),
     NULL, strftime('%Y-%m-%dT00:00:00', 'now', '+30 days'), '14 days net', 'EUR',
     0, 0, 0, 0, 0, NULL, 0, strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-1 days')),
    ('d7000000-0000-0000-0020-000000000003', 'QT-2024-0003', NULL, 1, 'd9000000-0000-0000-0020-000000008501', NULL,
     'c1000000-0000-0000-0000-000000000002', NULL, NULL,
     'c2000000-0000-0000-0000-000000000003', 'd4000000-0000-0000-0020-000000000002', 'd5000000-0000-0000-0020-000000000002',
     NULL, 'd4000000-0000-0000-0020-000000000005', NULL,
     'd2000000-0000-0000-0020-000000000002', 'Dresden', 'Dresden Nord', NULL, 'DAP',
     strftime('%Y-%m-%dT00:00:00', 'now', '-40 days'), 30, strftime('%Y-%m-%dT00:00:00', 'now', '-10 days'),
     NULL, strftime('%Y-%m-%dT00:00:00', 'now', '-5 days'), '30 days net', 'EUR',
     76000, 14440, 0, 90440, 1500, strftime('%m/', 'now', '+5 months') || substr(strftime('%Y', 'now', '+5 months'), 3), 0, strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-1 days')),
    ('d7000000-0000-0000-0020-000000000004', 'QT-2023-0415', NULL, 0, 'd9000000-0000-0000-0020-000000008503', 'Order received',
     'c1000000-0000-0000-0000-000000000005', 'c1000000-0000-0000-0000-000000000005', 'c1000000-0000-0000-0000-000000000005',
     NULL, 'd4000000-0000-0000-0020-000000000003', 'd5000000-0000-0000-0020-000000000003',
     NULL, NULL, NULL,
     'd2000000-0000-0000-0020-000000000004', 'Brno', 'Brno - Líšeň', NULL, 'DAP',
     strftime('%Y-%m-%dT00:00:00', 'now', '-200 days'), 30, strftime('%Y-%m-%dT00:00:00', 'now', '-170 days'),
     NULL, NULL, '30 days net', 'CZK',
     1250000, 262500, 0, 1512500, 18000, '03/25', 1, strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-100 days'));

INSERT INTO lb_pq_quotation (id, doc_no, can_edit, status_id, customer_id, salesman_id, project_id, territory_id, delivery_area,
                             issue_date, validity, due_date, follow_up_date, currency, base_sum, vat_sum, total_price,
                             est_delivery_month, is_key_quotation, when_updated)
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 52)
SELECT printf('d7000000-0000-0000-0020-%012d', 100 + i),
       printf('QT-2025-%04d', i),
       1,
       CASE i % 3 WHEN 0 THEN 'd9000000-0000-0000-0020-000000008501' WHEN 1 THEN 'd9000000-0000-0000-0020-000000008502'
                  ELSE 'd9000000-0000-0000-0020-000000008504' END,
       printf('c1000000-0000-0000-0000-%012d', 100 + i),
       CASE i % 2 WHEN 0 THEN 'd4000000-0000-0000-0020-000000000001' ELSE 'd4000000-0000-0000-0020-000000000003' END,
       printf('d5000000-0000-0000-0020-%012d', 100 + i),
       CASE i % 2 WHEN 0 THEN 'd2000000-0000-0000-0020-000000000001' ELSE 'd2000000-0000-0000-0020-000000000004' END,
       CASE i % 3 WHEN 0 THEN 'Plzeň' WHEN 1 THEN 'Liberec' ELSE 'Jihlava' END,
       strftime('%Y-%m-%dT00:00:00', 'now', printf('-%d days', i)),
       30,
       strftime('%Y-%m-%dT00:00:00', 'now', printf('%+d days', 30 - i)),
       strftime('%Y-%m-%dT00:00:00', 'now', printf('+%d days', i)),
       'EUR', 1000 * i, 210 * i, 1210 * i,
       strftime('%m/', 'now', printf('+%d months', i % 12)) || substr(strftime('%Y', 'now', printf('+%d months', i % 12)), 3),
       CASE WHEN i % 5 = 0 THEN 1 ELSE 0 END,
       strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-1 days')
FROM n;

INSERT INTO lb_pq_quotation_row (id, quotation_id, line, pp_line, kit_line, option, section, material, supplier_id, supply_type,
                                 quantity, uom, unit_price, total_price, recomended_price, discount, transfer_cost, currency,
                                 status, description, material_mask) VALUES
    ('d8000000-0000-0000-0020-000000000001', 'd7000000-0000-0000-0020-000000000001', 10, 0, 0, 'Base', 'Walls', 'WP-PU100-9002',
     NULL, 'I', 4200, 'M2', 31.5, 132300, 33, 4.5, 0.8, 'EUR', 'Open', 'Wall panel PU 100, RAL 9002', 'WP-PU###-####'),
    ('d8000000-0000-0000-0020-000000000002', 'd7000000-0000-0000-0020-000000000001', 20, 1, 0, 'Base', 'Roof', 'RP-MW150-9006',
     NULL, 'I', 1500, 'M2', 42, 63000, 44, 4.5, 0.9, 'EUR', 'Open', NULL, 'RP-MW###-####'),
    ('d8000000-0000-0000-0020-000000000003', 'd7000000-0000-0000-0020-000000000001', 30, 0, 1, 'Option A', 'Accessories', 'FL-SCREW-6',
     'c1000000-0000-0000-0000-000000000002', 'E', 3200, 'PC', 1, 3200, 1.1, 0, 0, 'EUR', 'Open', 'Fixing screws, bought in', NULL),
    ('d8000000-0000-0000-0020-000000000004', 'd7000000-0000-0000-0020-000000000003', 10, 0, 0, 'Base', 'Cold store', 'CP-PIR200-9010',
     NULL, 'I', 2500, 'M2', 30.4, 76000, 31, 2, 0.6, 'EUR', 'Open', 'Cold store panel PIR 200', 'CP-PIR###-####'),
    ('d8000000-0000-0000-0020-000000000005', 'd7000000-0000-0000-0020-000000000004', 10, 0, 0, 'Base', 'Walls', 'WP-MW100-9002',
     NULL, 'I', 900, 'M2', 1388.9, 1250000, 1400, 0.8, 20, 'CZK', 'Delivered', 'Wall panel MW 100', 'WP-MW###-####');

-- Report parameters. The lookup of logos runs its stored SQL command.
INSERT INTO lb_pq_report_sql (id, command) VALUES
    ('da000000-0000-0000-0020-000000000001', 'SELECT name FROM lb_pq_report_logo ORDER BY name');

INSERT INTO lb_pq_report_logo (name) VALUES ('Lorbelia'), ('Lorbelia Insulation'), ('No logo');

INSERT INTO lb_pq_report_parameter (id, report_name, sequence, code, type, name, sql_id, value, ask) VALUES
    ('db000000-0000-0000-0020-000000000001', 'Quotation',       1, 'Logo',        5, 'Logo',                 'da000000-0000-0000-0020-000000000001', 'Lorbelia', 1),
    ('db000000-0000-0000-0020-000000000002', 'Quotation',       2, 'ShowPrices',  3, 'Show unit prices',     NULL, '1', 1),
    ('db000000-0000-0000-0020-000000000003', 'Quotation',       3, 'Copies',      2, 'Copies',               NULL, '1', 1),
    ('db000000-0000-0000-0020-000000000004', 'Quotation',       4, 'PrintDate',   4, 'Print date',           NULL, NULL, 1),
    ('db000000-0000-0000-0020-000000000005', 'Quotation',       5, 'Note',        7, 'Note for the customer', NULL, NULL, 1),
    ('db000000-0000-0000-0020-000000000011', 'ProjectOverview', 1, 'Logo',        5, 'Logo',                 'da000000-0000-0000-0020-000000000001', 'Lorbelia', 1),
    ('db000000-0000-0000-0020-000000000012', 'ProjectOverview', 2, 'Title',       1, 'Title',                NULL, 'Project overview', 1),
    ('db000000-0000-0000-0020-000000000013', 'ProjectOverview', 3, 'WithQuotations', 3, 'With quotations',   NULL, '1', 1);
