-- BarrierFrame SQLComm: fncCopyDepartment(department, parent), used by prdTreeNodeCopy. Copies the department
-- under the parent with a new UID (prdGetUID '02', code = UID without its first character) in the parent's
-- company, with its policy set, ancestors, users, classes and sub-departments (computers stay where they are);
-- returns the new UID.
CREATE OR REPLACE FUNCTION fncCopyDepartment(strDepUID varchar, strToDep varchar)
RETURNS varchar
LANGUAGE plpgsql AS $$
DECLARE
	strNewUID	varchar(10);
	strReturn	varchar(100);
	rec			record;
BEGIN
	IF NOT EXISTS (SELECT 1 FROM us_department_m WHERE dep_uid = strDepUID) THEN
		-- source not found
		RAISE EXCEPTION '%', U&'\79FB\52D5\5143\304C\898B\3064\304B\308A\307E\305B\3093: ' || strDepUID;
	END IF;

	SELECT g.strUID, g.strReturn INTO strNewUID, strReturn
		FROM prdGetUID('02', '', (SELECT co_code FROM us_department_m WHERE dep_uid = strToDep)) g;
	IF strReturn <> '' THEN
		RAISE EXCEPTION '%', strReturn;
	END IF;

	INSERT INTO us_department_m (dep_uid, p_dep_uid, dep_code, dep_name, dep_alias, dep_class_code, co_uid, co_code, co_name, show_order)
		SELECT strNewUID, strToDep, substr(strNewUID, 2), d.dep_name, d.dep_alias, d.dep_class_code, t.co_uid, t.co_code, t.co_name,
			(SELECT count(*) FROM us_department_m WHERE p_dep_uid = strToDep) + 1
		FROM us_department_m d, us_department_m t WHERE d.dep_uid = strDepUID AND t.dep_uid = strToDep;
	INSERT INTO bf_department_m (dep_uid, policyset_id, priority_id)
		SELECT strNewUID, policyset_id, priority_id FROM bf_department_m WHERE dep_uid = strDepUID;
	INSERT INTO us_dep_parent_search (dep_uid, level_no, l_dep_uid) VALUES (strNewUID, 0, strNewUID);
	INSERT INTO us_dep_parent_search (dep_uid, level_no, l_dep_uid)
		SELECT strNewUID, level_no + 1, l_dep_uid FROM us_dep_parent_search WHERE dep_uid = strToDep;

	-- users in none of its classes, then its classes, then its sub-departments
	FOR rec IN SELECT a.mbr_uid FROM us_attached_m a WHERE a.dep_uid = strDepUID AND a.mbr_uid NOT IN
			(SELECT cu.mbr_uid FROM bf_class_user_m cu INNER JOIN bf_class_m c ON cu.class_id = c.class_id WHERE c.dep_uid = strDepUID)
			ORDER BY a.mbr_uid LOOP
		PERFORM fncAttachMember(rec.mbr_uid, strDepUID, strNewUID, true);
	END LOOP;
	FOR rec IN SELECT class_id FROM bf_class_m WHERE dep_uid = strDepUID ORDER BY class_id LOOP
		PERFORM fncCopyClass(rec.class_id, strNewUID);
	END LOOP;
	FOR rec IN SELECT dep_uid FROM us_department_m WHERE p_dep_uid = strDepUID ORDER BY show_order, dep_uid LOOP
		PERFORM fncCopyDepartment(rec.dep_uid, strNewUID);
	END LOOP;

	RETURN strNewUID;
END $$;
