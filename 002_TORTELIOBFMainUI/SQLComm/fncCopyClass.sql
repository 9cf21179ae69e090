-- BarrierFrame SQLComm: fncCopyClass(class, department), used by prdTreeNodeCopy. Copies the class with a new
-- class ID (prdGetUID '51') and its policy set into the department, with its users; returns the new ID.
CREATE OR REPLACE FUNCTION fncCopyClass(strClassID varchar, strToDep varchar)
RETURNS varchar
LANGUAGE plpgsql AS $$
DECLARE
	strNewID	varchar(10);
	strReturn	varchar(100);
	strFromDep	varchar(10);
	rec			record;
BEGIN
	SELECT dep_uid INTO strFromDep FROM bf_class_m WHERE class_id = strClassID;
	IF NOT FOUND THEN
		-- source not found
		RAISE EXCEPTION '%', U&'\79FB\52D5\5143\304C\898B\3064\304B\308A\307E\305B\3093: ' || strClassID;
	END IF;

	SELECT g.strUID, g.strReturn INTO strNewID, strReturn FROM prdGetUID('51', '', '') g;
	IF strReturn <> '' THEN
		RAISE EXCEPTION '%', strReturn;
	END IF;

	INSERT INTO bf_class_m (class_id, dep_uid, class_name, policyset_id, priority_id)
		SELECT strNewID, strToDep, class_name, policyset_id, priority_id FROM bf_class_m WHERE class_id = strClassID;

	FOR rec IN SELECT mbr_uid FROM bf_class_user_m WHERE class_id = strClassID ORDER BY mbr_uid LOOP
		INSERT INTO bf_class_user_m (class_id, mbr_uid) VALUES (strNewID, rec.mbr_uid);
		PERFORM fncAttachMember(rec.mbr_uid, strFromDep, strToDep, true);
	END LOOP;

	RETURN strNewID;
END $$;
