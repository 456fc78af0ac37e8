-- Stand-in for the ERP back end that cannot be had: LORBELIA's contacts (countries, companies,
-- persons, the persons of a company, tax registrations). Runs after schema.sql and seed.sql.
-- Ids: countries c0..., companies c1..., persons c2..., tax registrations c3...

CREATE TABLE lb_country (
    id   TEXT PRIMARY KEY,
    name TEXT NOT NULL,
    sort INTEGER NOT NULL DEFAULT 0
);

CREATE TABLE lb_company (
    id                      TEXT PRIMARY KEY,
    sap_code                TEXT,
    name                    TEXT NOT NULL,
    official_name           TEXT,
    street                  TEXT,
    city                    TEXT,
    zip_code                TEXT,
    country_id              TEXT REFERENCES lb_country(id),
    phone                   TEXT,
    email                   TEXT,
    www                     TEXT,
    common_lang             TEXT,
    is_sap_customer         INTEGER NOT NULL DEFAULT 0,
    is_global_sanction_comp INTEGER NOT NULL DEFAULT 0,
    has_not_registration    INTEGER NOT NULL DEFAULT 0,
    note                    TEXT,
    categories              TEXT
);

CREATE TABLE lb_person (
    id              TEXT PRIMARY KEY,
    title           TEXT,
    first_name      TEXT,
    last_name       TEXT,
    title2          TEXT,
    gender          TEXT,
    contact_type    TEXT,
    position        TEXT,
    street1         TEXT,
    street2         TEXT,
    city            TEXT,
    postal_code     TEXT,
    country_id      TEXT REFERENCES lb_country(id),
    phone           TEXT,
    fax             TEXT,
    mobile          TEXT,
    email           TEXT,
    www             TEXT,
    birth_day       TEXT,
    name_day        TEXT,
    sap_code        TEXT,
    sap_name        TEXT,
    common_lang     TEXT,
    is_opted_out    INTEGER NOT NULL DEFAULT 0,
    is_sap_customer INTEGER NOT NULL DEFAULT 0,
    note            TEXT,
    categories      TEXT
);

-- A person works for companies; internal_name is how the company knows the person.
CREATE TABLE lb_company_person (
    company_id    TEXT NOT NULL REFERENCES lb_company(id),
    person_id     TEXT NOT NULL REFERENCES lb_person(id),
    internal_name TEXT,
    PRIMARY KEY (company_id, person_id)
);

CREATE TABLE lb_tax_registration (
    id              TEXT PRIMARY KEY,
    company_id      TEXT NOT NULL REFERENCES lb_company(id),
    type            TEXT,
    reg_number      TEXT,
    is_unregistred  INTEGER NOT NULL DEFAULT 0
);

INSERT INTO lb_country (id, name, sort) VALUES
    ('c0000000-0000-0000-0000-000000000001', 'Czech Republic', 1),
    ('c0000000-0000-0000-0000-000000000002', 'Germany',        2),
    ('c0000000-0000-0000-0000-000000000003', 'Austria',        3),
    ('c0000000-0000-0000-0000-000000000004', 'Slovakia',       4),
    ('c0000000-0000-0000-0000-000000000005', 'Poland',         5);

INSERT INTO lb_company (id, sap_code, name, official_name, street, city, zip_code, country_id, phone, email, www,
                        common_lang, is_sap_customer, is_global_sanction_comp, has_not_registration, note, categories) VALUES
    ('c1000000-0000-0000-0000-000000000001', '100001', 'Alpha Building', 'Alpha Building s.r.o.', 'Na Poříčí 12', 'Praha', '110 00',
     'c0000000-0000-0000-0000-000000000001', '+420 221 000 111', 'office@alpha-building.cz', 'www.alpha-building.cz', 'CS', 1, 0, 0, 'Key customer in Prague.', 'Customer; Contractor'),
    ('c1000000-0000-0000-0000-000000000002', '100002', 'Beta Insulations', 'Beta Insulations GmbH', 'Hauptstraße 5', 'Berlin', '10115',
     'c0000000-0000-0000-0000-000000000002', '+49 30 1234 567', 'info@beta-insulations.de', 'www.beta-insulations.de', 'DE', 1, 0, 0, NULL, 'Customer'),
    ('c1000000-0000-0000-0000-000000000003', '100003', 'Gamma Roofing', 'Gamma Roofing GmbH', 'Ringstraße 20', 'Wien', '1010',
     'c0000000-0000-0000-0000-000000000003', '+43 1 555 0000', 'office@gamma-roofing.at', NULL, 'DE', 0, 0, 1, NULL, 'Specifier'),
    ('c1000000-0000-0000-0000-000000000004', '100004', 'Delta Stavby', 'Delta Stavby a.s.', 'Hlavná 8', 'Bratislava', '811 01',
     'c0000000-0000-0000-0000-000000000004', NULL, NULL, NULL, 'SK', 0, 0, 0, 'No phone on file.', NULL),
    ('c1000000-0000-0000-0000-000000000005', '100005', 'Epsilon Dom', 'Epsilon Dom Sp. z o.o.', 'ul. Długa 3', 'Kraków', '31-147',
     'c0000000-0000-0000-0000-000000000005', '+48 12 345 67 89', 'biuro@epsilon-dom.pl', 'www.epsilon-dom.pl', 'PL', 1, 1, 0, NULL, 'Customer');

-- 55 more companies, so that the company list needs a second page (pages of 50).
INSERT INTO lb_company (id, sap_code, name, official_name, street, city, zip_code, country_id, phone, email, common_lang, is_sap_customer)
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 55)
SELECT printf('c1000000-0000-0000-0000-%012d', 100 + i),
       printf('2%05d', i),
       printf('Customer %02d', i),
       printf('Customer %02d s.r.o.', i),
       printf('Street %d', i),
       CASE i % 3 WHEN 0 THEN 'Brno' WHEN 1 THEN 'Ostrava' ELSE 'Plzeň' END,
       printf('6%02d 00', i),
       'c0000000-0000-0000-0000-000000000001',
       printf('+420 500 000 %03d', i),
       printf('customer%02d@example.cz', i),
       'CS',
       i % 2
FROM n;

INSERT INTO lb_person (id, title, first_name, last_name, title2, gender, contact_type, position, street1, street2, city, postal_code,
                       country_id, phone, fax, mobile, email, www, birth_day, name_day, sap_code, sap_name, common_lang,
                       is_opted_out, is_sap_customer, note, categories) VALUES
    ('c2000000-0000-0000-0000-000000000001', 'Ing.', 'Jan', 'Novák', NULL, 'Male', 'Customer', 'Purchasing manager', 'Na Poříčí 12', NULL, 'Praha', '110 00',
     'c0000000-0000-0000-0000-000000000001', '+420 221 000 112', NULL, '+420 602 111 222', 'jan.novak@alpha-building.cz', NULL, '1975-03-14', '1975-06-24',
     '500001', 'Novák Jan', 'CS', 0, 1, 'Prefers calls in the morning.', 'Decision maker'),
    ('c2000000-0000-0000-0000-000000000002', NULL, 'Eva', 'Svobodová', NULL, 'Female', 'Customer', 'Site manager', 'Na Poříčí 12', NULL, 'Praha', '110 00',
     'c0000000-0000-0000-0000-000000000001', NULL, NULL, '+420 603 333 444', 'eva.svobodova@alpha-building.cz', NULL, '1984-11-02', NULL,
     '500002', 'Svobodová Eva', 'CS', 0, 0, NULL, NULL),
    ('c2000000-0000-0000-0000-000000000003', 'Dr.', 'Klaus', 'Weber', NULL, 'Male', 'Customer', 'Managing director', 'Hauptstraße 5', NULL, 'Berlin', '10115',
     'c0000000-0000-0000-0000-000000000002', '+49 30 1234 568', '+49 30 1234 569', '+49 170 555 1234', 'k.weber@beta-insulations.de', NULL, '1968-07-30', NULL,
     '500003', 'Weber Klaus', 'DE', 0, 1, NULL, 'Decision maker'),
    ('c2000000-0000-0000-0000-000000000004', NULL, 'Anna', 'Gruber', NULL, 'Female', 'Specifier', 'Architect', 'Ringstraße 20', NULL, 'Wien', '1010',
     'c0000000-0000-0000-0000-000000000003', '+43 1 555 0001', NULL, NULL, 'anna.gruber@gamma-roofing.at', NULL, NULL, NULL,
     '500004', 'Gruber Anna', 'DE', 1, 0, NULL, NULL),
    ('c2000000-0000-0000-0000-000000000005', NULL, 'Peter', 'Kováč', NULL, 'Male', 'Customer', 'Owner', 'Hlavná 8', NULL, 'Bratislava', '811 01',
     'c0000000-0000-0000-0000-000000000004', NULL, NULL, NULL, NULL, NULL, NULL, NULL,
     '500005', 'Kováč Peter', 'SK', 0, 0, 'No phone or e-mail on file.', NULL);

INSERT INTO lb_company_person (company_id, person_id, internal_name) VALUES
    ('c1000000-0000-0000-0000-000000000001', 'c2000000-0000-0000-0000-000000000001', 'Purchasing'),
    ('c1000000-0000-0000-0000-000000000001', 'c2000000-0000-0000-0000-000000000002', NULL),
    ('c1000000-0000-0000-0000-000000000002', 'c2000000-0000-0000-0000-000000000003', 'Management'),
    ('c1000000-0000-0000-0000-000000000002', 'c2000000-0000-0000-0000-000000000001', 'Partner contact'),
    ('c1000000-0000-0000-0000-000000000003', 'c2000000-0000-0000-0000-000000000004', 'Design'),
    ('c1000000-0000-0000-0000-000000000004', 'c2000000-0000-0000-0000-000000000005', NULL);

INSERT INTO lb_tax_registration (id, company_id, type, reg_number, is_unregistred) VALUES
    ('c3000000-0000-0000-0000-000000000001', 'c1000000-0000-0000-0000-000000000001', 'VAT', 'CZ12345678', 0),
    ('c3000000-0000-0000-0000-000000000002', 'c1000000-0000-0000-0000-000000000001', 'Company ID', '12345678', 0),
    ('c3000000-0000-0000-0000-000000000003', 'c1000000-0000-0000-0000-000000000002', 'VAT', 'DE123456789', 0),
    ('c3000000-0000-0000-0000-000000000004', 'c1000000-0000-0000-0000-000000000003', 'VAT', NULL, 1);
