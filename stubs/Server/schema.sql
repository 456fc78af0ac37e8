-- Stand-in for the ERP back end that cannot be had: the schema of the server stand-in's SQLite
-- database, created fresh at every start. Tables of LORBELIA start with lb_, tables of PELREVO
-- with pv_. Add new tables to the section of their app.

---------------------------------------------------------------------------------------------------
-- LORBELIA
---------------------------------------------------------------------------------------------------

CREATE TABLE lb_lang (
    id   INTEGER PRIMARY KEY,
    code TEXT NOT NULL,
    name TEXT NOT NULL
);

CREATE TABLE lb_user (
    id               TEXT PRIMARY KEY,
    login            TEXT NOT NULL UNIQUE COLLATE NOCASE,
    password         TEXT NOT NULL,
    name             TEXT NOT NULL,
    lang_id          INTEGER NOT NULL REFERENCES lb_lang(id),
    is_locked        INTEGER NOT NULL DEFAULT 0,
    can_generate_pdf INTEGER NOT NULL DEFAULT 0
);

-- One row per user, one column per MobileUserRights member (the names are the model's names).
CREATE TABLE lb_user_right (
    user_id                            TEXT PRIMARY KEY REFERENCES lb_user(id),
    HasRightClaimApprove               INTEGER NOT NULL DEFAULT 0,
    HasRightClaimSearch                INTEGER NOT NULL DEFAULT 0,
    HasRightProjectSearch              INTEGER NOT NULL DEFAULT 0,
    HasRightContactSearch              INTEGER NOT NULL DEFAULT 0,
    HasRightPriceApprove               INTEGER NOT NULL DEFAULT 0,
    HasRightQuotationSearch            INTEGER NOT NULL DEFAULT 0,
    HasRightInterimStorage             INTEGER NOT NULL DEFAULT 0,
    HasRightMixhedExchange             INTEGER NOT NULL DEFAULT 0,
    HasRightWoolConsumption            INTEGER NOT NULL DEFAULT 0,
    HasRightLamellaWidthCheck          INTEGER NOT NULL DEFAULT 0,
    HasRightRipAndPanel                INTEGER NOT NULL DEFAULT 0,
    HasRightGatehouseVehicleInspection INTEGER NOT NULL DEFAULT 0,
    HasRightTruckLoadCheck             INTEGER NOT NULL DEFAULT 0,
    HasRightProtectiveFoilConsumption  INTEGER NOT NULL DEFAULT 0,
    HasRightDocumentApproval           INTEGER NOT NULL DEFAULT 0,
    HasRightProductionControls         INTEGER NOT NULL DEFAULT 0,
    HasRightFinalQualityChecklist      INTEGER NOT NULL DEFAULT 0,
    HasRightAdditionalControls         INTEGER NOT NULL DEFAULT 0,
    HasRightMWProcessControl           INTEGER NOT NULL DEFAULT 0,
    -- Stored until the claim, price and document tables exist to count from.
    ClaimApproveCount                  INTEGER NOT NULL DEFAULT 0,
    PriceApproveCount                  INTEGER NOT NULL DEFAULT 0,
    DocumentApproveCount               INTEGER NOT NULL DEFAULT 0
);

-- name/value pairs: IsBusy ('1' makes CheckAccessibility fail)
CREATE TABLE lb_setting (
    name  TEXT PRIMARY KEY,
    value TEXT
);

CREATE TABLE lb_notification_token (
    user_id TEXT NOT NULL REFERENCES lb_user(id),
    token   TEXT NOT NULL,
    PRIMARY KEY (user_id, token)
);

CREATE TABLE lb_app_version_log (
    user_id   TEXT,
    version   TEXT,
    logged_at TEXT NOT NULL
);

CREATE TABLE lb_message_log (
    user_id   TEXT,
    message   TEXT,
    logged_at TEXT NOT NULL
);

-- The statuses of every entity (8650 claim, 8030 project, 8500 quotation ...), in one table so
-- that each area adds its rows. A restricted status is offered by StatusGetRecordsByEntityWithRights
-- only to the users of lb_status_right (and as the current status).
CREATE TABLE lb_status (
    id         TEXT PRIMARY KEY,
    entity     INTEGER NOT NULL,
    code       TEXT,
    name       TEXT NOT NULL,
    sort       INTEGER NOT NULL DEFAULT 0,
    color      TEXT,
    parameter  INTEGER NOT NULL DEFAULT 0,
    restricted INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE lb_status_right (
    user_id   TEXT NOT NULL REFERENCES lb_user(id),
    status_id TEXT NOT NULL REFERENCES lb_status(id),
    PRIMARY KEY (user_id, status_id)
);

---------------------------------------------------------------------------------------------------
-- PELREVO
---------------------------------------------------------------------------------------------------

CREATE TABLE pv_lang (
    id   INTEGER PRIMARY KEY,
    code TEXT NOT NULL,
    name TEXT NOT NULL
);

CREATE TABLE pv_user (
    id            TEXT PRIMARY KEY,
    login         TEXT NOT NULL UNIQUE COLLATE NOCASE,
    password      TEXT NOT NULL,
    name          TEXT NOT NULL,
    barcode       TEXT UNIQUE,
    lang_id       INTEGER NOT NULL REFERENCES pv_lang(id),
    is_foreman    INTEGER NOT NULL DEFAULT 0,
    is_locked     INTEGER NOT NULL DEFAULT 0,
    -- 0: the user may not use the mobile app (Verify answers "Security")
    mobile_access INTEGER NOT NULL DEFAULT 1
);

-- One row per right a user has; right names are the menu entries (see seed.sql).
CREATE TABLE pv_user_right (
    user_id    TEXT NOT NULL REFERENCES pv_user(id),
    right_name TEXT NOT NULL,
    PRIMARY KEY (user_id, right_name)
);

-- name/value pairs: IsBusy ('1' makes CheckAccessibility fail), LastForcedLogout
CREATE TABLE pv_setting (
    name  TEXT PRIMARY KEY,
    value TEXT
);

CREATE TABLE pv_notification_token (
    user_id TEXT NOT NULL REFERENCES pv_user(id),
    token   TEXT NOT NULL,
    PRIMARY KEY (user_id, token)
);

CREATE TABLE pv_app_version_log (
    user_id   TEXT,
    version   TEXT,
    logged_at TEXT NOT NULL
);
