-- BarrierFrame SQLComm: prdCheckInitailData(host name, IP address[, ret]), called at every start of the
-- console. Registers the machine as the main manager (a BF_COMPUTER_M row without department and a
-- BF_SUBMANAGER_M row with MAIN_FLAG 1) when there is none yet, and checks that the numbering rows and
-- the not-registered department exist. Returns NULL when all is well, else the text of what is missing.
CREATE OR REPLACE FUNCTION prdCheckInitailData(strMachine varchar, strIPAddress varchar, strRet varchar DEFAULT NULL)
RETURNS varchar
LANGUAGE plpgsql AS $$
DECLARE
	strComputerID	varchar(10);
	strReturn		varchar(100);
BEGIN
	IF NOT EXISTS (SELECT 1 FROM us_numbering WHERE numbering_key = 'UID')
		OR (SELECT count(*) FROM bf_numbering WHERE numbering_key IN ('CLASS_ID', 'COMPUTER_ID')) <> 2 THEN
		-- no numbering row
		RETURN U&'\63A1\756A\30C6\30FC\30D6\30EB\304C\3042\308A\307E\305B\3093';
	END IF;
	IF NOT EXISTS (SELECT 1 FROM us_department_m WHERE dep_uid = '0299999999') THEN
		-- no initial data
		RETURN U&'\521D\671F\30C7\30FC\30BF\304C\3042\308A\307E\305B\3093: US_DEPARTMENT_M';
	END IF;

	IF NOT EXISTS (SELECT 1 FROM bf_submanager_m WHERE main_flag = 1) THEN
		SELECT computer_id INTO strComputerID FROM bf_computer_m
			WHERE computer_name = strMachine AND coalesce(dep_uid, '') = '' ORDER BY computer_id LIMIT 1;
		IF NOT FOUND THEN
			SELECT g.strUID, g.strReturn INTO strComputerID, strReturn FROM prdGetUID('52', '', '') g;
			IF strReturn <> '' THEN
				RETURN strReturn;
			END IF;
			INSERT INTO bf_computer_m (computer_id, computer_name, dep_uid, ipadress, updatedate, computer_status_id, change_flag)
				VALUES (strComputerID, strMachine, '', strIPAddress, localtimestamp(3), 0, 0);
		END IF;
		INSERT INTO bf_submanager_m (computer_id, main_flag) VALUES (strComputerID, 1);
	END IF;

	RETURN NULL;
END $$;
