-- BarrierFrame SQLComm: prdGetLogInfo(table name, WHERE clause[, ret]), called by the log search result
-- window before it pages. Creates the table (ID = row number from 1, LogID = BF_LOG.LOG_ID) anew for this
-- connection and fills it with the BF_LOG rows (alias A) the WHERE clause selects, newest first.
-- Returns one row: '0' on success, '1' on failure.
CREATE OR REPLACE FUNCTION prdGetLogInfo(strTableName varchar, strWhere varchar, strReturn varchar DEFAULT '')
RETURNS varchar
LANGUAGE plpgsql AS $$
BEGIN
	EXECUTE format('DROP TABLE IF EXISTS pg_temp.%I', lower(strTableName));
	EXECUTE format('CREATE TEMP TABLE %I (id integer NOT NULL, logid bigint NOT NULL)', lower(strTableName));
	EXECUTE format('INSERT INTO pg_temp.%I (id, logid) '
		'SELECT row_number() OVER (ORDER BY A.update_time DESC, A.log_id DESC), A.log_id FROM bf_log AS A ',
		lower(strTableName)) || coalesce(strWhere, '');
	RETURN '0';
EXCEPTION WHEN OTHERS THEN
	RETURN '1';
END $$;
