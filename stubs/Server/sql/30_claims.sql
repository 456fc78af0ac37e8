-- Stand-in for the ERP back end that cannot be had: LORBELIA's claims (EC) area, served by
-- LorbeliaClaims.cs. Tables, then the rows the claim jobs start with. Runs after schema.sql and
-- seed.sql (the users and lb_status are there).

---------------------------------------------------------------------------------------------------
-- Tables
---------------------------------------------------------------------------------------------------

-- Companies that the claim screens offer: sales offices (branches) and claim suppliers.
CREATE TABLE lb_ec_company (
    id                TEXT PRIMARY KEY,
    name              TEXT NOT NULL,
    is_branch         INTEGER NOT NULL DEFAULT 0,
    is_claim_supplier INTEGER NOT NULL DEFAULT 0,
    is_valid          INTEGER NOT NULL DEFAULT 1
);

-- Persons that the claim screens offer, by role.
CREATE TABLE lb_ec_person (
    id                   TEXT PRIMARY KEY,
    name                 TEXT NOT NULL,
    is_solrorel_contact  INTEGER NOT NULL DEFAULT 0,  -- responsible for a claim (search filter)
    is_responsible       INTEGER NOT NULL DEFAULT 0,  -- responsible for an action
    is_approver          INTEGER NOT NULL DEFAULT 0,  -- authorizing person of a request
    is_ks_representative INTEGER NOT NULL DEFAULT 0,  -- representative in a communication
    can_be_informed      INTEGER NOT NULL DEFAULT 0   -- to be informed about a request
);

CREATE TABLE lb_ec_claim (
    id                   TEXT PRIMARY KEY,
    claim_no             TEXT NOT NULL,
    order_no             TEXT,
    ext_int              TEXT NOT NULL,               -- E external, I internal
    received_on          TEXT,
    customer             TEXT,
    project              TEXT,
    status_id            TEXT REFERENCES lb_status(id),
    subject              TEXT,
    customer_reason      TEXT,
    supplier_id          TEXT REFERENCES lb_ec_company(id),
    sales_office_id      TEXT REFERENCES lb_ec_company(id),
    responsible_id       TEXT REFERENCES lb_ec_person(id),
    new_production_cost  REAL NOT NULL DEFAULT 0,
    issued_cn_invoice    REAL NOT NULL DEFAULT 0,
    invoice_received     REAL NOT NULL DEFAULT 0,
    estimated_cost       REAL NOT NULL DEFAULT 0,
    supplier_cost        REAL NOT NULL DEFAULT 0,
    transport_cost       REAL NOT NULL DEFAULT 0,
    est_spec_provision   REAL NOT NULL DEFAULT 0,
    act_spec_provision   REAL NOT NULL DEFAULT 0,
    solved_on            TEXT,
    solved_late_reason   TEXT
);

-- What a user may edit on claims (ECEditRightsGet); no row means nothing.
CREATE TABLE lb_ec_edit_right (
    user_id                TEXT PRIMARY KEY REFERENCES lb_user(id),
    can_edit_claims        INTEGER NOT NULL DEFAULT 0,
    can_edit_actions       INTEGER NOT NULL DEFAULT 0,
    can_edit_root_cause    INTEGER NOT NULL DEFAULT 0,
    can_edit_request       INTEGER NOT NULL DEFAULT 0,
    can_edit_communication INTEGER NOT NULL DEFAULT 0,
    can_edit_documents     INTEGER NOT NULL DEFAULT 0
);

-- Product: the material on its first line, the characteristics after it (CR LF between).
CREATE TABLE lb_ec_order_row (
    id                      TEXT PRIMARY KEY,
    claim_id                TEXT NOT NULL REFERENCES lb_ec_claim(id),
    row_no                  INTEGER NOT NULL,
    product                 TEXT NOT NULL,
    quantity                INTEGER NOT NULL DEFAULT 0,
    quantity_claimed        REAL NOT NULL DEFAULT 0,
    supplier                TEXT,
    production_order_no     TEXT,
    production_order_row_no INTEGER NOT NULL DEFAULT 0,
    production_date         TEXT,
    mounting_date           TEXT,
    production_line         TEXT,
    steel_coils             TEXT,
    pan_type                TEXT,
    pan_core                TEXT,
    pan_profile_ext         TEXT,
    pan_color_ext           TEXT,
    pan_profile_int         TEXT,
    pan_color_int           TEXT,
    pan_thickness           TEXT
);

CREATE TABLE lb_ec_root_cause_type (
    id   TEXT PRIMARY KEY,
    name TEXT NOT NULL
);

CREATE TABLE lb_ec_root_cause (
    id         TEXT PRIMARY KEY,
    claim_id   TEXT NOT NULL REFERENCES lb_ec_claim(id),
    type_id    TEXT REFERENCES lb_ec_root_cause_type(id),
    root_cause TEXT
);

CREATE TABLE lb_ec_action_type (
    id   TEXT PRIMARY KEY,
    name TEXT NOT NULL
);

CREATE TABLE lb_ec_action (
    id                   TEXT PRIMARY KEY,
    claim_id             TEXT NOT NULL REFERENCES lb_ec_claim(id),
    action_type_id       TEXT REFERENCES lb_ec_action_type(id),
    action_desc          TEXT,
    target_date          TEXT,
    closed_date          TEXT,
    verification_date    TEXT,
    verification_comment TEXT,
    root_cause_id        TEXT REFERENCES lb_ec_root_cause(id),
    responsible_id       TEXT REFERENCES lb_ec_person(id)
);

-- request_type: C credit note, R replacement order, O other;
-- status_code: N new, P waiting for approval, A approved, R rejected.
CREATE TABLE lb_ec_request (
    id               TEXT PRIMARY KEY,
    claim_id         TEXT NOT NULL REFERENCES lb_ec_claim(id),
    request_type     TEXT,
    requested_amount REAL,
    expected_amount  REAL,
    original_invoice TEXT,
    description      TEXT,
    status_code      TEXT NOT NULL DEFAULT 'N'
);

-- auth_status: A approved, R rejected, P (or empty) pending.
CREATE TABLE lb_ec_authorizing_person (
    id          TEXT PRIMARY KEY,
    request_id  TEXT NOT NULL REFERENCES lb_ec_request(id),
    person_id   TEXT NOT NULL REFERENCES lb_ec_person(id),
    level       INTEGER NOT NULL DEFAULT 1,
    sort        INTEGER NOT NULL DEFAULT 0,
    auth_status TEXT,
    auth_desc   TEXT
);

CREATE TABLE lb_ec_auth_history (
    id             TEXT PRIMARY KEY,
    authorizing_id TEXT NOT NULL REFERENCES lb_ec_authorizing_person(id),
    date           TEXT NOT NULL,
    person         TEXT,
    description    TEXT
);

CREATE TABLE lb_ec_team_member (
    id             TEXT PRIMARY KEY,
    claim_id       TEXT NOT NULL REFERENCES lb_ec_claim(id),
    person_id      TEXT NOT NULL REFERENCES lb_ec_person(id),
    responsibility TEXT
);

CREATE TABLE lb_ec_communication (
    id            TEXT PRIMARY KEY,
    claim_id      TEXT NOT NULL REFERENCES lb_ec_claim(id),
    date_and_time TEXT,
    description   TEXT
);

-- Objects that a request can be related to (offered through GetGuidRecordsBySQl).
CREATE TABLE lb_ec_object (
    id   TEXT PRIMARY KEY,
    type TEXT NOT NULL,
    name TEXT NOT NULL
);

-- Links between entities (Entity2EntityAdd/Delete): 80180 KS representative of a communication,
-- 80190 related object of a request, 80200 person to be informed about a request.
CREATE TABLE lb_entity2entity (
    id          TEXT PRIMARY KEY,
    item_id     TEXT NOT NULL,
    parent_id   TEXT NOT NULL,
    relation_id INTEGER NOT NULL
);

-- The documents of a claim and its parts; sql/70_documents.sql files them with their bytes in
-- lb_dms_file, from which DMSLoadFilesForClaim lists them.
CREATE TABLE lb_ec_document (
    id         TEXT PRIMARY KEY,
    claim_id   TEXT NOT NULL REFERENCES lb_ec_claim(id),
    parent_id  TEXT,
    parent     TEXT,
    group_id   TEXT,
    group_name TEXT,
    name       TEXT,
    file_name  TEXT,
    file_ext   TEXT,
    file_size  INTEGER
);

---------------------------------------------------------------------------------------------------
-- Rows
---------------------------------------------------------------------------------------------------

-- Claim statuses (entity 8650). Closed may only be set by the users of lb_status_right.
INSERT INTO lb_status (id, entity, code, name, sort, color, restricted) VALUES
    ('e5000000-0000-0000-0000-000000000001', 8650, 'N', 'New',         1, '#1F4E8C', 0),
    ('e5000000-0000-0000-0000-000000000002', 8650, 'I', 'In progress', 2, '#E69500', 0),
    ('e5000000-0000-0000-0000-000000000003', 8650, 'S', 'Solved',      3, '#2E8B57', 0),
    ('e5000000-0000-0000-0000-000000000004', 8650, 'C', 'Closed',      4, '#808080', 1),
    ('e5000000-0000-0000-0000-000000000005', 8650, 'X', 'Cancelled',   5, '#B22222', 0);

INSERT INTO lb_status_right (user_id, status_id) VALUES
    ('a0000000-0000-0000-0000-000000000001', 'e5000000-0000-0000-0000-000000000004');

-- Days within which a plant must solve a claim (ECClaimSolvedTooLongCheck).
INSERT INTO lb_setting (name, value) VALUES ('ECMaxDaysToSolveInPlant', '30');

INSERT INTO lb_ec_edit_right VALUES ('a0000000-0000-0000-0000-000000000001', 1, 1, 1, 1, 1, 1);

INSERT INTO lb_ec_company (id, name, is_branch, is_claim_supplier, is_valid) VALUES
    ('e1000000-0000-0000-0000-000000000001', 'Sales office North',   1, 0, 1),
    ('e1000000-0000-0000-0000-000000000002', 'Sales office South',   1, 0, 1),
    ('e1000000-0000-0000-0000-000000000003', 'Sales office West',    1, 0, 0),
    ('e1000000-0000-0000-0000-000000000011', 'Steelworks Ltd',       0, 1, 1),
    ('e1000000-0000-0000-0000-000000000012', 'Coil Coating GmbH',    0, 1, 1),
    ('e1000000-0000-0000-0000-000000000013', 'Insulation Partners',  0, 1, 1);

INSERT INTO lb_ec_person (id, name, is_solrorel_contact, is_responsible, is_approver, is_ks_representative, can_be_informed) VALUES
    ('e2000000-0000-0000-0000-000000000001', 'Jana Novak',     1, 1, 0, 0, 1),
    ('e2000000-0000-0000-0000-000000000002', 'Tomas Horak',    1, 1, 0, 1, 1),
    ('e2000000-0000-0000-0000-000000000003', 'Petr Svoboda',   0, 1, 1, 0, 1),
    ('e2000000-0000-0000-0000-000000000004', 'Maria Keller',   0, 0, 1, 0, 1),
    ('e2000000-0000-0000-0000-000000000005', 'Lukas Dvorak',   0, 0, 0, 1, 1),
    ('e2000000-0000-0000-0000-000000000006', 'Eva Kralova',    0, 0, 0, 1, 1),
    ('e2000000-0000-0000-0000-000000000007', 'Martin Benes',   1, 1, 0, 0, 1),
    ('e2000000-0000-0000-0000-000000000008', 'Klara Prochazkova', 0, 0, 0, 0, 1);

INSERT INTO lb_ec_root_cause_type (id, name) VALUES
    ('e4000000-0000-0000-0000-000000000001', 'Man'),
    ('e4000000-0000-0000-0000-000000000002', 'Machine'),
    ('e4000000-0000-0000-0000-000000000003', 'Material'),
    ('e4000000-0000-0000-0000-000000000004', 'Method'),
    ('e4000000-0000-0000-0000-000000000005', 'Transport');

INSERT INTO lb_ec_action_type (id, name) VALUES
    ('e7000000-0000-0000-0000-000000000001', 'Corrective action'),
    ('e7000000-0000-0000-0000-000000000002', 'Preventive action'),
    ('e7000000-0000-0000-0000-000000000003', 'Immediate action');

INSERT INTO lb_ec_object (id, type, name) VALUES
    ('ef000000-0000-0000-0000-000000000001', 'INV', 'Invoice 9000123'),
    ('ef000000-0000-0000-0000-000000000002', 'INV', 'Invoice 9000456'),
    ('ef000000-0000-0000-0000-000000000003', 'ORD', 'Order 4500012'),
    ('ef000000-0000-0000-0000-000000000004', 'DN',  'Delivery note 8000077'),
    ('ef000000-0000-0000-0000-000000000005', 'CN',  'Credit note 9100003');

-- Three claims with their parts:
--   CL-2024-0001 in progress, received 90 days ago, every section filled (solving it is late);
--   CL-2024-0002 new, without root cause and action (it cannot be solved yet);
--   CL-2024-0003 closed (its status cannot change).
INSERT INTO lb_ec_claim (id, claim_no, order_no, ext_int, received_on, customer, project, status_id, subject, customer_reason,
                         supplier_id, sales_office_id, responsible_id, new_production_cost, issued_cn_invoice, invoice_received,
                         estimated_cost, supplier_cost, transport_cost, est_spec_provision, act_spec_provision, solved_on, solved_late_reason) VALUES
    ('ec000000-0000-0000-0000-000000000001', 'CL-2024-0001', 'SO-100231', 'E', date('now', '-90 days'), 'Acme Building Co.', 'Warehouse Brno',
     'e5000000-0000-0000-0000-000000000002', 'Scratched panel surface', 'Panels delivered with scratches on the external side.',
     'e1000000-0000-0000-0000-000000000011', 'e1000000-0000-0000-0000-000000000001', 'e2000000-0000-0000-0000-000000000001',
     1200, 0, 0, 2500, 800, 150, 1000, 0, NULL, NULL),
    ('ec000000-0000-0000-0000-000000000002', 'CL-2024-0002', 'SO-100388', 'I', date('now', '-10 days'), 'Nordic Halls a.s.', 'Sports hall Olomouc',
     'e5000000-0000-0000-0000-000000000001', 'Wrong colour', 'Colour does not match RAL 9006.',
     'e1000000-0000-0000-0000-000000000012', 'e1000000-0000-0000-0000-000000000002', 'e2000000-0000-0000-0000-000000000002',
     0, 0, 0, 0, 0, 0, 0, 0, NULL, NULL),
    ('ec000000-0000-0000-0000-000000000003', 'CL-2024-0003', 'SO-099870', 'E', date('now', '-200 days'), 'Acme Building Co.', 'Logistics centre Zlin',
     'e5000000-0000-0000-0000-000000000004', 'Dented edges', 'Edges dented during unloading.',
     'e1000000-0000-0000-0000-000000000013', 'e1000000-0000-0000-0000-000000000001', 'e2000000-0000-0000-0000-000000000007',
     0, 350, 350, 400, 0, 50, 0, 0, date('now', '-150 days'), 'Waiting for the supplier''s statement');

-- 120 more claims, so that the list has pages (50 rows a page).
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 120)
INSERT INTO lb_ec_claim (id, claim_no, order_no, ext_int, received_on, customer, project, status_id, subject, customer_reason,
                         supplier_id, sales_office_id, responsible_id)
SELECT printf('ec000000-0000-0000-0001-%012d', i),
       printf('CL-2023-%04d', i),
       printf('SO-%06d', 90000 + i),
       CASE i % 2 WHEN 0 THEN 'E' ELSE 'I' END,
       date('now', printf('-%d days', 300 + i)),
       CASE i % 3 WHEN 0 THEN 'Acme Building Co.' WHEN 1 THEN 'Nordic Halls a.s.' ELSE 'Central Storage s.r.o.' END,
       printf('Project %d', i),
       printf('e5000000-0000-0000-0000-%012d', 1 + i % 5),
       printf('Claim subject %d', i),
       'Customer reason',
       printf('e1000000-0000-0000-0000-%012d', 11 + i % 3),
       printf('e1000000-0000-0000-0000-%012d', 1 + i % 2),
       CASE i % 3 WHEN 0 THEN 'e2000000-0000-0000-0000-000000000001' WHEN 1 THEN 'e2000000-0000-0000-0000-000000000002'
                  ELSE 'e2000000-0000-0000-0000-000000000007' END
FROM n;

INSERT INTO lb_ec_order_row (id, claim_id, row_no, product, quantity, quantity_claimed, supplier, production_order_no, production_order_row_no,
                             production_date, mounting_date, production_line, steel_coils, pan_type, pan_core, pan_profile_ext,
                             pan_color_ext, pan_profile_int, pan_color_int, pan_thickness) VALUES
    ('e3000000-0000-0000-0000-000000000001', 'ec000000-0000-0000-0000-000000000001', 1,
     'Wall panel PU 100' || char(13, 10) || 'Colour RAL 9002, length 6000 mm', 120, 14, 'Steelworks Ltd', 'PO-77120', 1,
     date('now', '-120 days'), date('now', '-95 days'), 'Line 2', 'C-55102, C-55103', 'Wall', 'PU', 'Microline', 'RAL 9002',
     'Liner', 'RAL 9010', '100'),
    ('e3000000-0000-0000-0000-000000000002', 'ec000000-0000-0000-0000-000000000001', 2,
     'Roof panel MW 150' || char(13, 10) || 'Colour RAL 9006, length 8000 mm', 60, 3, 'Steelworks Ltd', 'PO-77120', 2,
     date('now', '-118 days'), NULL, 'Line 1', 'C-55110', 'Roof', 'MW', 'Trapez', 'RAL 9006', 'Liner', 'RAL 9010', '150'),
    ('e3000000-0000-0000-0000-000000000003', 'ec000000-0000-0000-0000-000000000002', 1,
     'Wall panel PU 80' || char(13, 10) || 'Colour RAL 9006', 40, 40, 'Coil Coating GmbH', 'PO-78001', 1,
     date('now', '-30 days'), NULL, 'Line 3', 'C-56001', 'Wall', 'PU', 'Flat', 'RAL 9006', 'Liner', 'RAL 9010', '80');

INSERT INTO lb_ec_root_cause (id, claim_id, type_id, root_cause) VALUES
    ('e6000000-0000-0000-0000-000000000001', 'ec000000-0000-0000-0000-000000000001', 'e4000000-0000-0000-0000-000000000005', 'Panels not secured on the truck'),
    ('e6000000-0000-0000-0000-000000000002', 'ec000000-0000-0000-0000-000000000001', 'e4000000-0000-0000-0000-000000000003', 'Protective foil too thin'),
    ('e6000000-0000-0000-0000-000000000003', 'ec000000-0000-0000-0000-000000000003', 'e4000000-0000-0000-0000-000000000001', 'Careless unloading');

INSERT INTO lb_ec_action (id, claim_id, action_type_id, action_desc, target_date, closed_date, verification_date, verification_comment,
                          root_cause_id, responsible_id) VALUES
    ('e8000000-0000-0000-0000-000000000001', 'ec000000-0000-0000-0000-000000000001', 'e7000000-0000-0000-0000-000000000001',
     'Train the loading crew on securing panels', date('now', '+14 days'), NULL, NULL, NULL,
     'e6000000-0000-0000-0000-000000000001', 'e2000000-0000-0000-0000-000000000003'),
    ('e8000000-0000-0000-0000-000000000002', 'ec000000-0000-0000-0000-000000000001', 'e7000000-0000-0000-0000-000000000002',
     'Switch to the 80 micron protective foil', date('now', '-5 days'), date('now', '-3 days'), date('now', '-1 days'), 'Checked on line 2',
     'e6000000-0000-0000-0000-000000000002', 'e2000000-0000-0000-0000-000000000001'),
    ('e8000000-0000-0000-0000-000000000003', 'ec000000-0000-0000-0000-000000000003', 'e7000000-0000-0000-0000-000000000003',
     'Replace the dented panels', date('now', '-170 days'), date('now', '-160 days'), NULL, NULL,
     'e6000000-0000-0000-0000-000000000003', 'e2000000-0000-0000-0000-000000000007');

INSERT INTO lb_ec_request (id, claim_id, request_type, requested_amount, expected_amount, original_invoice, description, status_code) VALUES
    ('e9000000-0000-0000-0000-000000000001', 'ec000000-0000-0000-0000-000000000001', 'C', 1500, 1200, 'INV 9000123', 'Credit note for the scratched panels', 'N'),
    ('e9000000-0000-0000-0000-000000000002', 'ec000000-0000-0000-0000-000000000001', 'R', 2300, 2300, 'INV 9000456', 'Replacement of 3 roof panels', 'P');

INSERT INTO lb_ec_authorizing_person (id, request_id, person_id, level, sort, auth_status, auth_desc) VALUES
    ('ea000000-0000-0000-0000-000000000001', 'e9000000-0000-0000-0000-000000000002', 'e2000000-0000-0000-0000-000000000003', 1, 1, 'A', 'Agreed, supplier pays'),
    ('ea000000-0000-0000-0000-000000000002', 'e9000000-0000-0000-0000-000000000002', 'e2000000-0000-0000-0000-000000000004', 1, 2, 'P', NULL);

INSERT INTO lb_ec_auth_history (id, authorizing_id, date, person, description) VALUES
    ('eb000000-0000-0000-0000-000000000001', 'ea000000-0000-0000-0000-000000000001', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-6 days'), 'Jana Novak', 'Request sent for approval'),
    ('eb000000-0000-0000-0000-000000000002', 'ea000000-0000-0000-0000-000000000001', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-4 days'), 'Petr Svoboda', 'Approved: Agreed, supplier pays'),
    ('eb000000-0000-0000-0000-000000000003', 'ea000000-0000-0000-0000-000000000002', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-6 days'), 'Jana Novak', 'Request sent for approval');

INSERT INTO lb_ec_team_member (id, claim_id, person_id, responsibility) VALUES
    ('ed000000-0000-0000-0000-000000000001', 'ec000000-0000-0000-0000-000000000001', 'e2000000-0000-0000-0000-000000000001', 'Claim owner'),
    ('ed000000-0000-0000-0000-000000000002', 'ec000000-0000-0000-0000-000000000001', 'e2000000-0000-0000-0000-000000000003', 'Quality engineer'),
    ('ed000000-0000-0000-0000-000000000003', 'ec000000-0000-0000-0000-000000000002', 'e2000000-0000-0000-0000-000000000002', 'Claim owner');

INSERT INTO lb_ec_communication (id, claim_id, date_and_time, description) VALUES
    ('ee000000-0000-0000-0000-000000000001', 'ec000000-0000-0000-0000-000000000001', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-80 days'), 'Site visit with the customer'),
    ('ee000000-0000-0000-0000-000000000002', 'ec000000-0000-0000-0000-000000000001', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-20 days'), 'Phone call about the credit note');

INSERT INTO lb_entity2entity (id, item_id, parent_id, relation_id) VALUES
    -- KS representatives of the site visit
    ('f1000000-0000-0000-0000-000000000001', 'e2000000-0000-0000-0000-000000000005', 'ee000000-0000-0000-0000-000000000001', 80180),
    ('f1000000-0000-0000-0000-000000000002', 'e2000000-0000-0000-0000-000000000006', 'ee000000-0000-0000-0000-000000000001', 80180),
    -- related object and persons to be informed of the credit-note request
    ('f1000000-0000-0000-0000-000000000003', 'ef000000-0000-0000-0000-000000000001', 'e9000000-0000-0000-0000-000000000001', 80190),
    ('f1000000-0000-0000-0000-000000000004', 'e2000000-0000-0000-0000-000000000008', 'e9000000-0000-0000-0000-000000000001', 80200),
    -- related object of the replacement request
    ('f1000000-0000-0000-0000-000000000005', 'ef000000-0000-0000-0000-000000000003', 'e9000000-0000-0000-0000-000000000002', 80190);

INSERT INTO lb_ec_document (id, claim_id, parent_id, parent, group_id, group_name, name, file_name, file_ext, file_size) VALUES
    ('f2000000-0000-0000-0000-000000000001', 'ec000000-0000-0000-0000-000000000001', 'ec000000-0000-0000-0000-000000000001',
     'Claim CL-2024-0001', '5a6c5b77-eaa7-4d27-a42e-73c283e99764', 'Claims', 'Damage photo', 'damage_front', 'JPG', 182044),
    ('f2000000-0000-0000-0000-000000000002', 'ec000000-0000-0000-0000-000000000001', 'e9000000-0000-0000-0000-000000000001',
     'Request Credit Note', '5a6c5b77-eaa7-4d27-a42e-73c283e99764', 'Claims', 'Delivery note', 'delivery_note_8000077', 'PDF', 48211);
