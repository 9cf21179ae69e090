-- Stand-in for Microsoft SQL Server: the built-ins of SQL Server that the product's T-SQL uses and that
-- PostgreSQL lacks. service.sh runs this file in the product's database each time the stand-in comes up;
-- sqlproxy.py turns the rest of the T-SQL syntax into calls of these.

-- GETDATE(): the current local date and time, taken once per statement.
CREATE OR REPLACE FUNCTION getdate() RETURNS timestamp
	LANGUAGE sql STABLE AS $$ SELECT statement_timestamp()::timestamp $$;

-- CHARINDEX(find, text): 1-based position of find in text, 0 when absent; case-insensitive like the
-- server's collation.
CREATE OR REPLACE FUNCTION charindex(text, text) RETURNS integer
	LANGUAGE sql IMMUTABLE AS $$ SELECT strpos(lower($2), lower($1)) $$;

-- DATEDIFF(Month|Day, a, b): the number of month or day boundaries crossed from a to b
-- (the proxy writes the unit as a string).
CREATE OR REPLACE FUNCTION datediff(text, timestamp, timestamp) RETURNS integer
	LANGUAGE sql IMMUTABLE AS $$
	SELECT CASE lower($1)
		WHEN 'month' THEN ((extract(year FROM $3) - extract(year FROM $2)) * 12
			+ extract(month FROM $3) - extract(month FROM $2))::integer
		WHEN 'day' THEN $3::date - $2::date
	END $$;

-- '+' joining strings; '+' on numbers keeps PostgreSQL's own operators.
DO $$
BEGIN
	IF NOT EXISTS (SELECT 1 FROM pg_operator WHERE oprname = '+'
			AND oprleft = 'text'::regtype AND oprright = 'text'::regtype) THEN
		CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = textcat);
	END IF;
END $$;

-- sp_configure(option, value) and RECONFIGURE (the proxy writes it as reconfigure()): the server options, kept
-- as SQL Server keeps them in sys.configurations, the value set and the value in use after RECONFIGURE.
-- BFDBConnect switches xp_cmdshell on this way after creating the objects; PostgreSQL has no such option
-- and no script of the product's runs a command, so here the option is only recorded.
SET client_min_messages = warning;
CREATE TABLE IF NOT EXISTS sys_configurations (
	name			text		PRIMARY KEY,
	value			integer		NOT NULL,
	value_in_use	integer
);
GRANT SELECT, INSERT, UPDATE ON sys_configurations TO PUBLIC;

CREATE OR REPLACE FUNCTION sp_configure(text, integer) RETURNS void
	LANGUAGE sql AS $$
	INSERT INTO sys_configurations (name, value) VALUES (lower($1), $2)
		ON CONFLICT (name) DO UPDATE SET value = excluded.value $$;

CREATE OR REPLACE FUNCTION reconfigure() RETURNS void
	LANGUAGE sql AS $$ UPDATE sys_configurations SET value_in_use = value $$;
