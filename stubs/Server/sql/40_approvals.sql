-- Stand-in for the ERP back end that cannot be had: LORBELIA's approvals (claim requests, credit
-- note documents, prices), served by LorbeliaApprovals.cs. Tables, then the rows the approval jobs
-- start with. Runs after schema.sql, seed.sql and the earlier area files: claim requests are the
-- claims area's (lb_ec_request, lb_ec_authorizing_person, lb_ec_auth_history), customers are the
-- contacts area's (lb_company), projects the projects area's (lb_pq_project). Ids of this file carry
-- 0040 in their fourth group.
--
-- Authorization codes everywhere: A approved, R rejected, P (or empty) pending; prices wait as W.

---------------------------------------------------------------------------------------------------
-- Tables
---------------------------------------------------------------------------------------------------

-- Credit notes whose approval requests are authorized (document approval).
CREATE TABLE lb_da_credit_note (
    id                TEXT PRIMARY KEY,
    document_no       TEXT NOT NULL,
    branch_id         TEXT,
    branch            TEXT,
    customer_id       TEXT,                       -- lb_company
    document_category TEXT,
    document_type     TEXT,
    order_reason      TEXT,
    order_type        TEXT,
    sales_order_no    TEXT,
    prod_order_no     TEXT,
    reference         TEXT,
    text              TEXT,
    issue_date        TEXT,
    posting_date      TEXT,
    tax_date          TEXT,
    due_date          TEXT
);

CREATE TABLE lb_da_credit_note_row (
    id             TEXT PRIMARY KEY,
    credit_note_id TEXT NOT NULL REFERENCES lb_da_credit_note(id),
    row_no         TEXT NOT NULL,
    row_item       TEXT,
    quantity       REAL NOT NULL DEFAULT 0,
    uom            TEXT,
    row_text       TEXT,
    unit_price     REAL NOT NULL DEFAULT 0,
    net_amount     REAL NOT NULL DEFAULT 0,
    currency       TEXT
);

-- Approval requests of a credit note; a new version replaces the one before.
CREATE TABLE lb_da_request (
    id             TEXT PRIMARY KEY,
    credit_note_id TEXT NOT NULL REFERENCES lb_da_credit_note(id),
    request_no     INTEGER NOT NULL,
    version        INTEGER NOT NULL,
    status         TEXT NOT NULL DEFAULT 'P',
    amount         REAL NOT NULL DEFAULT 0,
    currency       TEXT,
    description    TEXT
);

-- The persons who authorize a request; person_id is a user's id where the person uses the app.
CREATE TABLE lb_da_authorizing_person (
    id          TEXT PRIMARY KEY,
    request_id  TEXT NOT NULL REFERENCES lb_da_request(id),
    person_id   TEXT NOT NULL,
    person_name TEXT NOT NULL,
    sort        INTEGER NOT NULL DEFAULT 0,
    auth_status TEXT,
    auth_desc   TEXT
);

CREATE TABLE lb_da_auth_history (
    id             TEXT PRIMARY KEY,
    authorizing_id TEXT NOT NULL REFERENCES lb_da_authorizing_person(id),
    date           TEXT NOT NULL,
    person         TEXT,
    description    TEXT
);

-- Document rows whose price needs the approval of a user (price approval); one row per approver.
CREATE TABLE lb_pa_price_approve (
    id                  TEXT PRIMARY KEY,
    row_id              TEXT NOT NULL,
    user_id             TEXT NOT NULL REFERENCES lb_user(id),
    doc_row_no          TEXT,
    customer_id         TEXT,                     -- lb_company
    project_id          TEXT,                     -- lb_pq_project
    line                INTEGER NOT NULL DEFAULT 0,
    pp_line             INTEGER NOT NULL DEFAULT 0,
    kit_line            INTEGER NOT NULL DEFAULT 0,
    option              TEXT,
    section             TEXT,
    material            TEXT,
    supplier_id         TEXT,
    supplier            TEXT,
    supply_type         TEXT,                     -- E external, else internal
    quantity            REAL NOT NULL DEFAULT 0,
    uom                 TEXT,
    unit_price          REAL NOT NULL DEFAULT 0,
    total_price         REAL NOT NULL DEFAULT 0,
    recomended_price    REAL NOT NULL DEFAULT 0,
    discount            REAL NOT NULL DEFAULT 0,
    transfer_cost       REAL NOT NULL DEFAULT 0,
    currency            TEXT,
    status              TEXT,
    description         TEXT,
    material_mask       TEXT,
    characteristics     TEXT,
    price_gross         REAL NOT NULL DEFAULT 0,
    price_discount      REAL NOT NULL DEFAULT 0,
    price_discount_code TEXT,
    price_discount_name TEXT,
    approval_reason     TEXT,
    reject_reason       TEXT,
    user_discount_limit REAL NOT NULL DEFAULT 0,
    response_status     TEXT NOT NULL DEFAULT 'W',
    real_cost           REAL NOT NULL DEFAULT 0
);

-- The prices known for a document row (list price, floor price ...).
CREATE TABLE lb_pa_tran_row_price (
    id       TEXT PRIMARY KEY,
    row_id   TEXT NOT NULL,
    sort     INTEGER NOT NULL DEFAULT 0,
    type     TEXT,
    code     TEXT,
    name     TEXT,
    price    REAL NOT NULL DEFAULT 0,
    currency TEXT
);

CREATE TABLE lb_pa_approve_history (
    id          TEXT PRIMARY KEY,
    approve_id  TEXT NOT NULL REFERENCES lb_pa_price_approve(id),
    action_date TEXT NOT NULL,
    user_name   TEXT,
    info        TEXT
);

---------------------------------------------------------------------------------------------------
-- Claim request approval (rows in the claims area's tables)
---------------------------------------------------------------------------------------------------

-- The claims area's persons hold the users who authorize: a person with a user's id is that user.
INSERT INTO lb_ec_person (id, name, is_approver) VALUES
    ('a0000000-0000-0000-0000-000000000001', 'Administrator', 1);

-- A credit note request on CL-2024-0002 and a finished one on CL-2024-0003.
INSERT INTO lb_ec_request (id, claim_id, request_type, requested_amount, expected_amount, original_invoice, description, status_code) VALUES
    ('e9000000-0000-0000-0040-000000000001', 'ec000000-0000-0000-0000-000000000002', 'C', 800, 750, 'INV 9000789', 'Credit note for the wrong colour', 'P'),
    ('e9000000-0000-0000-0040-000000000002', 'ec000000-0000-0000-0000-000000000003', 'O', 350, 350, 'INV 9000321', 'Unloading costs', 'A');

-- The administrator authorizes the replacement request of CL-2024-0001 (claims area) and the new
-- credit note request (both pending), and has approved the unloading costs.
INSERT INTO lb_ec_authorizing_person (id, request_id, person_id, level, sort, auth_status, auth_desc) VALUES
    ('ea000000-0000-0000-0040-000000000001', 'e9000000-0000-0000-0000-000000000002', 'a0000000-0000-0000-0000-000000000001', 2, 3, 'P', NULL),
    ('ea000000-0000-0000-0040-000000000002', 'e9000000-0000-0000-0040-000000000001', 'e2000000-0000-0000-0000-000000000003', 1, 1, 'A', 'Colour confirmed wrong'),
    ('ea000000-0000-0000-0040-000000000003', 'e9000000-0000-0000-0040-000000000001', 'a0000000-0000-0000-0000-000000000001', 2, 2, 'P', NULL),
    ('ea000000-0000-0000-0040-000000000004', 'e9000000-0000-0000-0040-000000000002', 'a0000000-0000-0000-0000-000000000001', 1, 1, 'A', 'OK');

INSERT INTO lb_ec_auth_history (id, authorizing_id, date, person, description) VALUES
    ('eb000000-0000-0000-0040-000000000001', 'ea000000-0000-0000-0040-000000000001', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-6 days'), 'Jana Novak', 'Request sent for approval'),
    ('eb000000-0000-0000-0040-000000000002', 'ea000000-0000-0000-0040-000000000002', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-3 days'), 'Tomas Horak', 'Request sent for approval'),
    ('eb000000-0000-0000-0040-000000000003', 'ea000000-0000-0000-0040-000000000002', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-2 days'), 'Petr Svoboda', 'Approved: Colour confirmed wrong'),
    ('eb000000-0000-0000-0040-000000000004', 'ea000000-0000-0000-0040-000000000003', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-3 days'), 'Tomas Horak', 'Request sent for approval'),
    ('eb000000-0000-0000-0040-000000000005', 'ea000000-0000-0000-0040-000000000004', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-160 days'), 'Administrator', 'Approved: OK');

---------------------------------------------------------------------------------------------------
-- Document approval
---------------------------------------------------------------------------------------------------

-- CN-9100001: its first request was rejected, version 2 waits for the administrator.
-- CN-9100002: one request waiting. 23 more credit notes wait, so that the list has two pages.
INSERT INTO lb_da_credit_note (id, document_no, branch_id, branch, customer_id, document_category, document_type, order_reason,
                               order_type, sales_order_no, prod_order_no, reference, text, issue_date, posting_date, tax_date, due_date) VALUES
    ('d1000000-0000-0000-0040-000000000001', 'CN-9100001', 'e1000000-0000-0000-0000-000000000001', 'Sales office North',
     'c1000000-0000-0000-0000-000000000001', 'Credit note', 'Price difference', 'Damaged goods', 'Standard order', 'SO-100231', 'PO-77120',
     'Claim CL-2024-0001', 'Scratched wall panels', date('now', '-8 days'), date('now', '-7 days'), date('now', '-8 days'), date('now', '+22 days')),
    ('d1000000-0000-0000-0040-000000000002', 'CN-9100002', 'e1000000-0000-0000-0000-000000000002', 'Sales office South',
     'c1000000-0000-0000-0000-000000000002', 'Credit note', 'Return', 'Wrong delivery', 'Standard order', 'SO-100388', NULL,
     NULL, 'Returned roof panels', date('now', '-3 days'), date('now', '-3 days'), date('now', '-3 days'), date('now', '+27 days'));

WITH RECURSIVE n(i) AS (SELECT 3 UNION ALL SELECT i + 1 FROM n WHERE i < 25)
INSERT INTO lb_da_credit_note (id, document_no, branch_id, branch, customer_id, document_category, document_type, order_reason, issue_date, due_date)
SELECT printf('d1000000-0000-0000-0040-%012d', i),
       printf('CN-91%05d', i),
       printf('e1000000-0000-0000-0000-%012d', 1 + i % 2),
       CASE i % 2 WHEN 0 THEN 'Sales office North' ELSE 'Sales office South' END,
       printf('c1000000-0000-0000-0000-%012d', 100 + i),
       'Credit note', 'Price difference', 'Commercial reasons',
       date('now', printf('-%d days', i)), date('now', printf('+%d days', 30 - i))
FROM n;

INSERT INTO lb_da_credit_note_row (id, credit_note_id, row_no, row_item, quantity, uom, row_text, unit_price, net_amount, currency) VALUES
    ('d2000000-0000-0000-0040-000000000001', 'd1000000-0000-0000-0040-000000000001', '10', 'WP-PU100-9002', 14, 'M2', 'Wall panel PU 100, RAL 9002', 42.5, 595, 'EUR'),
    ('d2000000-0000-0000-0040-000000000002', 'd1000000-0000-0000-0040-000000000001', '20', 'RP-MW150-9006', 3, 'M2', 'Roof panel MW 150, RAL 9006', 61.2, 183.6, 'EUR'),
    ('d2000000-0000-0000-0040-000000000003', 'd1000000-0000-0000-0040-000000000001', '30', 'SRV-TRANSPORT', 1, 'PC', NULL, 421.4, 421.4, 'EUR'),
    ('d2000000-0000-0000-0040-000000000004', 'd1000000-0000-0000-0040-000000000002', '10', 'RP-PU80-9006', 40, 'M2', 'Roof panel PU 80, RAL 9006', 38.75, 1550, 'EUR');

WITH RECURSIVE n(i) AS (SELECT 3 UNION ALL SELECT i + 1 FROM n WHERE i < 25)
INSERT INTO lb_da_credit_note_row (id, credit_note_id, row_no, row_item, quantity, uom, unit_price, net_amount, currency)
SELECT printf('d2000000-0000-0000-0040-%012d', 100 + i), printf('d1000000-0000-0000-0040-%012d', i), '10', 'DISC-PRICE', 1, 'PC',
       100 * i, 100 * i, 'EUR'
FROM n;

INSERT INTO lb_da_request (id, credit_note_id, request_no, version, status, amount, currency, description) VALUES
    ('d3000000-0000-0000-0040-000000000001', 'd1000000-0000-0000-0040-000000000001', 1, 1, 'R', 1500, 'EUR', 'Full refund of the damaged panels'),
    ('d3000000-0000-0000-0040-000000000002', 'd1000000-0000-0000-0040-000000000001', 1, 2, 'P', 1200, 'EUR', 'Refund reduced after the site visit'),
    ('d3000000-0000-0000-0040-000000000003', 'd1000000-0000-0000-0040-000000000002', 1, 1, 'P', 1550, 'EUR', 'Return of 40 m2');

WITH RECURSIVE n(i) AS (SELECT 3 UNION ALL SELECT i + 1 FROM n WHERE i < 25)
INSERT INTO lb_da_request (id, credit_note_id, request_no, version, status, amount, currency, description)
SELECT printf('d3000000-0000-0000-0040-%012d', 100 + i), printf('d1000000-0000-0000-0040-%012d', i), 1, 1, 'P', 100 * i, 'EUR', NULL
FROM n;

INSERT INTO lb_da_authorizing_person (id, request_id, person_id, person_name, sort, auth_status, auth_desc) VALUES
    ('d4000000-0000-0000-0040-000000000001', 'd3000000-0000-0000-0040-000000000001', 'e2000000-0000-0000-0000-000000000004', 'Maria Keller', 1, 'R', 'Amount too high'),
    ('d4000000-0000-0000-0040-000000000002', 'd3000000-0000-0000-0040-000000000002', 'e2000000-0000-0000-0000-000000000003', 'Petr Svoboda', 1, 'A', 'Agreed with the customer'),
    ('d4000000-0000-0000-0040-000000000003', 'd3000000-0000-0000-0040-000000000002', 'a0000000-0000-0000-0000-000000000001', 'Administrator', 2, 'P', NULL),
    ('d4000000-0000-0000-0040-000000000004', 'd3000000-0000-0000-0040-000000000003', 'a0000000-0000-0000-0000-000000000001', 'Administrator', 1, 'P', NULL);

WITH RECURSIVE n(i) AS (SELECT 3 UNION ALL SELECT i + 1 FROM n WHERE i < 25)
INSERT INTO lb_da_authorizing_person (id, request_id, person_id, person_name, sort, auth_status)
SELECT printf('d4000000-0000-0000-0040-%012d', 100 + i), printf('d3000000-0000-0000-0040-%012d', 100 + i),
       'a0000000-0000-0000-0000-000000000001', 'Administrator', 1, 'P'
FROM n;

INSERT INTO lb_da_auth_history (id, authorizing_id, date, person, description) VALUES
    ('d5000000-0000-0000-0040-000000000001', 'd4000000-0000-0000-0040-000000000001', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-8 days'), 'Jana Novak', 'Request sent for approval'),
    ('d5000000-0000-0000-0040-000000000002', 'd4000000-0000-0000-0040-000000000001', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-7 days'), 'Maria Keller', 'Rejected: Amount too high'),
    ('d5000000-0000-0000-0040-000000000003', 'd4000000-0000-0000-0040-000000000002', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-5 days'), 'Jana Novak', 'Request sent for approval'),
    ('d5000000-0000-0000-0040-000000000004', 'd4000000-0000-0000-0040-000000000002', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-4 days'), 'Petr Svoboda', 'Approved: Agreed with the customer'),
    ('d5000000-0000-0000-0040-000000000005', 'd4000000-0000-0000-0040-000000000003', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-4 days'), 'Petr Svoboda', 'Request sent for approval');

---------------------------------------------------------------------------------------------------
-- Price approval
---------------------------------------------------------------------------------------------------

-- One row with every field, then 24 more waiting rows, so that the list has two pages.
INSERT INTO lb_pa_price_approve (id, row_id, user_id, doc_row_no, customer_id, project_id, line, pp_line, kit_line, option, section,
                                 material, supplier_id, supplier, supply_type, quantity, uom, unit_price, total_price, recomended_price,
                                 discount, transfer_cost, currency, status, description, material_mask, characteristics, price_gross,
                                 price_discount, price_discount_code, price_discount_name, approval_reason, reject_reason,
                                 user_discount_limit, response_status, real_cost) VALUES
    ('b1000000-0000-0000-0040-000000000001', 'b2000000-0000-0000-0040-000000000001', 'a0000000-0000-0000-0000-000000000001',
     'QT-2024-0101/10', 'c1000000-0000-0000-0000-000000000001', 'd5000000-0000-0000-0020-000000000001', 10, 1, 0, 'Base', 'Walls',
     'WP-PU100-9002', 'e1000000-0000-0000-0000-000000000011', 'Steelworks Ltd', 'I', 1200, 'M2', 36.1, 43320, 41.0,
     12, 1.8, 'EUR', 'Waiting for approval', 'Wall panel PU 100', 'WP-PU###-####', 'RAL 9002 / RAL 9010, length 6000 mm', 41.0,
     -12, 'D12', 'Project discount', 'Competitor offers 36 EUR', NULL, 8, 'W', 31.2);

WITH RECURSIVE n(i) AS (SELECT 2 UNION ALL SELECT i + 1 FROM n WHERE i < 25)
INSERT INTO lb_pa_price_approve (id, row_id, user_id, doc_row_no, customer_id, project_id, line, material, supplier_id, supplier, supply_type, quantity, uom, unit_price,
                                 total_price, recomended_price, currency, status, description, price_gross, price_discount,
                                 user_discount_limit, response_status, real_cost)
SELECT printf('b1000000-0000-0000-0040-%012d', i), printf('b2000000-0000-0000-0040-%012d', i), 'a0000000-0000-0000-0000-000000000001',
       printf('QT-2024-%04d/10', 100 + i), printf('c1000000-0000-0000-0000-%012d', 100 + i),
       printf('d5000000-0000-0000-0020-%012d', 100 + i), 10,
       CASE i % 2 WHEN 0 THEN 'RP-MW150-9006' ELSE 'WP-PU80-9006' END, 'e1000000-0000-0000-0000-000000000011', 'Steelworks Ltd', CASE i % 3 WHEN 0 THEN 'E' ELSE 'I' END,
       100 + 10 * i, 'M2', 40 - i % 5, (40 - i % 5) * (100 + 10 * i), 44, 'EUR', 'Waiting for approval',
       CASE i % 2 WHEN 0 THEN 'Roof panel MW 150' ELSE 'Wall panel PU 80' END, 44, -(4 + i % 5) * 2.5, 8, 'W', 30
FROM n;

INSERT INTO lb_pa_tran_row_price (id, row_id, sort, type, code, name, price, currency) VALUES
    ('b3000000-0000-0000-0040-000000000001', 'b2000000-0000-0000-0040-000000000001', 1, 'L', 'PL01', 'List price', 41.0, 'EUR'),
    ('b3000000-0000-0000-0040-000000000002', 'b2000000-0000-0000-0040-000000000001', 2, 'F', 'FL01', 'Floor price', 35.5, 'EUR'),
    ('b3000000-0000-0000-0040-000000000003', 'b2000000-0000-0000-0040-000000000001', 3, 'H', 'LP01', 'Last price for the customer', 38.9, 'EUR'),
    ('b3000000-0000-0000-0040-000000000004', 'b2000000-0000-0000-0040-000000000001', 4, 'C', 'CP01', 'Real cost', 31.2, 'EUR');

WITH RECURSIVE n(i) AS (SELECT 2 UNION ALL SELECT i + 1 FROM n WHERE i < 25)
INSERT INTO lb_pa_tran_row_price (id, row_id, sort, type, code, name, price, currency)
SELECT printf('b3000000-0000-0000-0040-%012d', 100 + i), printf('b2000000-0000-0000-0040-%012d', i), 1, 'L', 'PL01', 'List price', 44, 'EUR'
FROM n;

INSERT INTO lb_pa_approve_history (id, approve_id, action_date, user_name, info) VALUES
    ('b4000000-0000-0000-0040-000000000001', 'b1000000-0000-0000-0040-000000000001', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-2 days'), 'Jana Novak', 'Price entered below the discount limit'),
    ('b4000000-0000-0000-0040-000000000002', 'b1000000-0000-0000-0040-000000000001', strftime('%Y-%m-%dT%H:%M:%S', 'now', '-2 days'), 'Jana Novak', 'Approval requested: Competitor offers 36 EUR');

WITH RECURSIVE n(i) AS (SELECT 2 UNION ALL SELECT i + 1 FROM n WHERE i < 25)
INSERT INTO lb_pa_approve_history (id, approve_id, action_date, user_name, info)
SELECT printf('b4000000-0000-0000-0040-%012d', 100 + i), printf('b1000000-0000-0000-0040-%012d', i),
       strftime('%Y-%m-%dT%H:%M:%S', 'now', printf('-%d hours', i)), 'Tomas Horak', 'Price entered below the discount limit'
FROM n;
