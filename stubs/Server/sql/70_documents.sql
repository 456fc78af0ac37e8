-- LORBELIA documents (DMS): the files with their bytes (DMSLoadFilesByParentID, DMSLoadFilesForClaim,
-- DMSFileGet, SaveFileToDMS), the chunks of uploads in progress (FileChunkSave), the groups the app files
-- documents under, and the JPG quality that pictures need (GetRequiredJPGQuality). Handlers:
-- LorbeliaDocuments.cs.

CREATE TABLE lb_dms_group (
    id   TEXT PRIMARY KEY,
    name TEXT NOT NULL
);

CREATE TABLE lb_dms_file (
    id            TEXT PRIMARY KEY,
    parent_id     TEXT,
    parent        TEXT,
    group_id      TEXT REFERENCES lb_dms_group(id),
    name          TEXT,
    file_name     TEXT,
    file_ext      TEXT,
    data          BLOB NOT NULL,
    user_id       TEXT,
    when_inserted TEXT
);

-- The chunks that FileChunkSave received for a file not filed yet; SaveFileToDMS joins them.
CREATE TABLE lb_dms_chunk (
    file_id  TEXT NOT NULL,
    start_at INTEGER NOT NULL,
    data     BLOB NOT NULL,
    PRIMARY KEY (file_id, start_at)
);

CREATE TABLE lb_dms_setting (
    name  TEXT PRIMARY KEY,
    value INTEGER NOT NULL
);

---------------------------------------------------------------------------------------------------
-- Rows
---------------------------------------------------------------------------------------------------

-- The groups of the app's DMS lists (claims, truck load checks, vehicle inspections, rip and panel
-- tests, quality checks).
INSERT INTO lb_dms_group (id, name) VALUES
    ('5a6c5b77-eaa7-4d27-a42e-73c283e99764', 'Claims'),
    ('7b7c484f-6765-4375-b078-c8ec90a1a520', 'Truck load checks'),
    ('57af5c26-22c6-4af5-94cc-c6dff11e1e23', 'Vehicle inspections'),
    ('cfd99d5d-7863-4003-92a3-48fc3dbf5e0c', 'Rip and panel tests'),
    ('dc045d83-b937-4cf1-bc3f-68094215c4cc', 'Quality checks');

INSERT INTO lb_dms_setting (name, value) VALUES ('JPGQuality', 80);

-- The bytes of the claim documents of sql/30_claims.sql: a grey JPG picture padded to the document's
-- size, and a one-page PDF of the document's size.
INSERT INTO lb_dms_file (id, parent_id, parent, group_id, name, file_name, file_ext, data, when_inserted)
SELECT id, parent_id, parent, group_id, name, file_name, file_ext,
       unhex('FFD8FFDB00430001010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101FFC0000B080001000101011100FFC40014000100000000000000000000000000000000FFC40014100100000000000000000000000000000000FFDA000801010000003F003FFFD9' || hex(zeroblob(file_size - 284 / 2))),
       strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-30 days')
FROM lb_ec_document WHERE id = 'f2000000-0000-0000-0000-000000000001';

INSERT INTO lb_dms_file (id, parent_id, parent, group_id, name, file_name, file_ext, data, when_inserted)
SELECT id, parent_id, parent, group_id, name, file_name, file_ext,
       unhex(hex('%PDF-1.4' || char(10) || '%') || replace(hex(zeroblob(47611)), '00', '20') || '0A' ||
       '312030206F626A0A3C3C202F54797065202F436174616C6F67202F5061676573203220302052203E3E0A656E646F626A0A32' ||
       '2030206F626A0A3C3C202F54797065202F5061676573202F4B696473205B33203020525D202F436F756E742031203E3E0A65' ||
       '6E646F626A0A332030206F626A0A3C3C202F54797065202F50616765202F506172656E74203220302052202F4D6564696142' ||
       '6F78205B30203020353935203834325D202F436F6E74656E7473203420302052202F5265736F7572636573203C3C202F466F' ||
       '6E74203C3C202F4631203520302052203E3E203E3E203E3E0A656E646F626A0A342030206F626A0A3C3C202F4C656E677468' ||
       '203532203E3E0A73747265616D0A4254202F463120313820546620373220373630205464202844656C6976657279206E6F74' ||
       '6520383030303037372920546A2045540A656E6473747265616D0A656E646F626A0A352030206F626A0A3C3C202F54797065' ||
       '202F466F6E74202F53756274797065202F5479706531202F42617365466F6E74202F48656C766574696361203E3E0A656E64' ||
       '6F626A0A787265660A3020360A303030303030303030302036353533352066200A3030303030343736323220303030303020' ||
       '6E200A30303030303437363731203030303030206E200A30303030303437373238203030303030206E200A30303030303437' ||
       '383534203030303030206E200A30303030303437393536203030303030206E200A747261696C65720A3C3C202F53697A6520' ||
       '36202F526F6F74203120302052203E3E0A7374617274787265660A34383032360A2525454F460A'),
       strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-30 days')
FROM lb_ec_document WHERE id = 'f2000000-0000-0000-0000-000000000002';

-- A picture of the first quality check of sql/60_quality.sql.
INSERT INTO lb_dms_file (id, parent_id, parent, group_id, name, file_name, file_ext, data, when_inserted) VALUES
    ('f7000000-0000-0000-0000-000000000001', 'ce000000-0000-0000-0000-000000000001', 'Quality check',
     'dc045d83-b937-4cf1-bc3f-68094215c4cc', 'Sample', 'qc_sample', 'JPG',
     unhex('FFD8FFDB00430001010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101010101FFC0000B080001000101011100FFC40014000100000000000000000000000000000000FFC40014100100000000000000000000000000000000FFDA000801010000003F003FFFD9'), strftime('%Y-%m-%dT%H:%M:%S', 'now', 'localtime', '-1 days'));
