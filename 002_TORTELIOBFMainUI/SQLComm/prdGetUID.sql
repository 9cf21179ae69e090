-- BarrierFrame SQLComm: prdGetUID(kind, code, company code, OUT UID, OUT return), called through the ODBC
-- call escape with two output parameters. Gives the next UID of a kind: 2-digit kind and 8 upper-case hex digits
-- of the next number, from US_NUMBERING 'UID' for 01 company, 02 department and 03 member, from
-- BF_NUMBERING 'CLASS_ID' for 51 class and 'COMPUTER_ID' for 52 computer (LAST_NUMBER is the last number
-- given). Company, department and member UIDs are registered in US_UID_M as the import does; a code
-- already registered keeps its UID. strReturn is '' on success, else the reason.
CREATE OR REPLACE FUNCTION prdGetUID(strUIDKind varchar, strCODE varchar, strCO_CODE varchar,
	OUT strUID varchar, OUT strReturn varchar)
LANGUAGE plpgsql AS $$
DECLARE
	nNumber		integer;
	strNewCode	varchar(10);
	strNewCoCode	varchar(10);
BEGIN
	strReturn := '';

	IF strUIDKind IN ('01', '02', '03') AND coalesce(strCODE, '') <> '' THEN
		SELECT unique_identity INTO strUID FROM us_uid_m
			WHERE co_code = coalesce(strCO_CODE, '') AND code = strCODE AND uid_kind = strUIDKind;
		IF FOUND THEN
			RETURN;
		END IF;
	END IF;

	-- UPDATE takes the row lock, so two consoles never get the same number
	IF strUIDKind IN ('01', '02', '03') THEN
		UPDATE us_numbering SET last_number = last_number + 1 WHERE numbering_key = 'UID'
			RETURNING last_number INTO nNumber;
	ELSIF strUIDKind = '51' THEN
		UPDATE bf_numbering SET last_number = last_number + 1 WHERE numbering_key = 'CLASS_ID'
			RETURNING last_number INTO nNumber;
	ELSIF strUIDKind = '52' THEN
		UPDATE bf_numbering SET last_number = last_number + 1 WHERE numbering_key = 'COMPUTER_ID'
			RETURNING last_number INTO nNumber;
	ELSE
		-- invalid UID kind
		strReturn := U&'UID\7A2E\5225\304C\4E0D\6B63\3067\3059: ' || coalesce(strUIDKind, '');
		RETURN;
	END IF;

	IF nNumber IS NULL THEN
		-- no numbering row
		strReturn := U&'\63A1\756A\30C6\30FC\30D6\30EB\304C\3042\308A\307E\305B\3093';
		RETURN;
	END IF;

	strUID := strUIDKind || upper(lpad(to_hex(nNumber), 8, '0'));

	IF strUIDKind IN ('01', '02', '03') THEN
		-- the code of a new UID is the UID without its first character; a company is its own company
		strNewCode := coalesce(nullif(strCODE, ''), substr(strUID, 2));
		strNewCoCode := coalesce(strCO_CODE, '');
		IF strUIDKind = '01' AND strNewCoCode = '' THEN
			strNewCoCode := strNewCode;
		END IF;
		INSERT INTO us_uid_m (co_code, code, uid_kind, unique_identity)
			VALUES (strNewCoCode, strNewCode, strUIDKind, strUID) ON CONFLICT DO NOTHING;
	END IF;
END $$;
