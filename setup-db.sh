#!/usr/bin/env bash
# Starts MariaDB and PostgreSQL and creates the database summit and its user summituser in both,
# with the password that Functions.MySQLCheck uses, and in PostgreSQL the role summitreader that
# summituser may take. Run as root; safe to run again.
set -e
service mariadb start
service postgresql start

mariadb -u root <<'SQL'
CREATE DATABASE IF NOT EXISTS summit;
CREATE USER IF NOT EXISTS 'summituser'@'localhost' IDENTIFIED BY '<password>';
GRANT ALL PRIVILEGES ON summit.* TO 'summituser'@'localhost';
FLUSH PRIVILEGES;
SQL

su postgres -c "psql -v ON_ERROR_STOP=1 -q" <<'SQL'
SELECT 'CREATE ROLE summituser LOGIN' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'summituser')\gexec
ALTER ROLE summituser PASSWORD '<password>';
SELECT 'CREATE DATABASE summit OWNER summituser' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'summit')\gexec
SELECT 'CREATE ROLE summitreader' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'summitreader')\gexec
GRANT summitreader TO summituser;
SQL
