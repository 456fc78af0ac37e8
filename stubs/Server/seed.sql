-- Stand-in for the ERP back end that cannot be had: the data the server stand-in starts with.
-- Runs after schema.sql at every start.

---------------------------------------------------------------------------------------------------
-- LORBELIA
---------------------------------------------------------------------------------------------------

INSERT INTO lb_lang (id, code, name) VALUES (1, 'en', 'English');

INSERT INTO lb_user (id, login, password, name, lang_id, is_locked, can_generate_pdf) VALUES
    ('a0000000-0000-0000-0000-000000000001', 'admin',  'admin',  'Administrator', 1, 0, 1),
    ('a0000000-0000-0000-0000-000000000002', 'single', 'single', 'Single Right',  1, 0, 0),
    ('a0000000-0000-0000-0000-000000000003', 'locked', 'locked', 'Locked User',   1, 1, 0);

-- admin: every right
INSERT INTO lb_user_right VALUES ('a0000000-0000-0000-0000-000000000001',
    1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
    2, 3, 1);
-- single and locked: contact search only
INSERT INTO lb_user_right (user_id, HasRightContactSearch) VALUES
    ('a0000000-0000-0000-0000-000000000002', 1),
    ('a0000000-0000-0000-0000-000000000003', 1);

INSERT INTO lb_setting (name, value) VALUES ('IsBusy', '0');

---------------------------------------------------------------------------------------------------
-- PELREVO
---------------------------------------------------------------------------------------------------

INSERT INTO pv_lang (id, code, name) VALUES (1, 'en', 'English');

INSERT INTO pv_user (id, login, password, name, barcode, lang_id, is_foreman, is_locked, mobile_access) VALUES
    ('b0000000-0000-0000-0000-000000000001', 'foreman',  'foreman',  'Foreman',       'USR0001', 1, 1, 0, 1),
    ('b0000000-0000-0000-0000-000000000002', 'worker',   'worker',   'Worker',        'USR0002', 1, 0, 0, 1),
    ('b0000000-0000-0000-0000-000000000003', 'locked',   'locked',   'Locked User',   'USR0003', 1, 0, 1, 1),
    ('b0000000-0000-0000-0000-000000000004', 'nomobile', 'nomobile', 'No Mobile App', 'USR0004', 1, 0, 0, 0);

-- foreman: every right (the names of the menu entries of PELREVO's MenuPage)
INSERT INTO pv_user_right (user_id, right_name)
SELECT 'b0000000-0000-0000-0000-000000000001', column1 FROM (VALUES
    ('InvalidVerificationsLog'), ('MassUserLogout'),
    ('ViscoseReceipt'), ('ViscoseTranferToIssuedMaterialStock'), ('ViscoseTransferToViscoseStock'),
    ('ViscoseUnstocking'), ('ViscoseInsertionToCardingMachine'), ('ViscoseErrorLog'),
    ('MachinesMaterialAddition'), ('MachinesTubReturn'),
    ('BlueBoxRuggliStocking'), ('BlueBoxTransferToStock'), ('BlueBoxTransferToWrappers'),
    ('BlueBoxUnstockingToWrapper'), ('BlueBoxRefundFromWrapper'), ('BlueBoxUnstocking'), ('BlueBoxErrorLog'),
    ('OtherMaterialReceipt'), ('OtherMaterialBlockageOnMachine'), ('OtherMaterialTransfer'),
    ('OtherMaterialPicking'), ('OtherMaterialDispensing'));

-- worker: some rights
INSERT INTO pv_user_right (user_id, right_name)
SELECT 'b0000000-0000-0000-0000-000000000002', column1 FROM (VALUES
    ('ViscoseReceipt'), ('ViscoseUnstocking'), ('BlueBoxTransferToStock'), ('BlueBoxUnstocking'),
    ('MachinesTubReturn'), ('OtherMaterialPicking'));

-- locked and nomobile: one right each, so only their flags stop them
INSERT INTO pv_user_right (user_id, right_name) VALUES
    ('b0000000-0000-0000-0000-000000000003', 'ViscoseReceipt'),
    ('b0000000-0000-0000-0000-000000000004', 'ViscoseReceipt');

INSERT INTO pv_setting (name, value) VALUES ('IsBusy', '0');
