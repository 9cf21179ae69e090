-- BarrierFrame SQLComm: fncAttachMember(member, from department, to department, copy), used by
-- prdTreeNodeMove and prdTreeNodeCopy. Attaches the member to the new department (US_ATTACHED_M, with the
-- department's and company's names) and brings its BF_USER_M rows along. On a move the old attachment goes,
-- unless the member is still in a class of the old department; on a copy it stays and the rows are copied.
CREATE OR REPLACE FUNCTION fncAttachMember(strMbrUID varchar, strFromDep varchar, strToDep varchar, bCopy boolean)
RETURNS void
LANGUAGE plpgsql AS $$
DECLARE
	bKeep	boolean;
BEGIN
	IF coalesce(strFromDep, '') = coalesce(strToDep, '') THEN
		RETURN;
	END IF;

	bKeep := bCopy OR EXISTS (SELECT 1 FROM bf_class_user_m cu INNER JOIN bf_class_m c ON cu.class_id = c.class_id
		WHERE cu.mbr_uid = strMbrUID AND c.dep_uid = strFromDep);

	IF NOT EXISTS (SELECT 1 FROM us_attached_m WHERE dep_uid = strToDep AND mbr_uid = strMbrUID) THEN
		INSERT INTO us_attached_m (dep_uid, mbr_uid, co_code, co_uid, dep_code, mbr_name, dep_name, dep_alias, co_name, mbr_code)
			SELECT d.dep_uid, m.mbr_uid, d.co_code, d.co_uid, d.dep_code, m.mbr_name, d.dep_name, d.dep_alias, d.co_name, m.mbr_code
			FROM us_department_m d, us_member_m m WHERE d.dep_uid = strToDep AND m.mbr_uid = strMbrUID;
	END IF;

	IF bKeep THEN
		IF NOT EXISTS (SELECT 1 FROM bf_user_m WHERE dep_uid = strToDep AND mbr_uid = strMbrUID) THEN
			INSERT INTO bf_user_m (dep_uid, mbr_uid, login_account, computer_name, policyset_id, priority_id, role_id, auth_id, privilige)
				SELECT strToDep, mbr_uid, login_account, computer_name, policyset_id, priority_id, role_id, auth_id, privilige
				FROM bf_user_m WHERE dep_uid = strFromDep AND mbr_uid = strMbrUID ORDER BY id;
		END IF;
	ELSE
		IF EXISTS (SELECT 1 FROM bf_user_m WHERE dep_uid = strToDep AND mbr_uid = strMbrUID) THEN
			DELETE FROM bf_user_m WHERE dep_uid = strFromDep AND mbr_uid = strMbrUID;
		ELSE
			UPDATE bf_user_m SET dep_uid = strToDep WHERE dep_uid = strFromDep AND mbr_uid = strMbrUID;
		END IF;
		DELETE FROM us_attached_m WHERE dep_uid = strFromDep AND mbr_uid = strMbrUID;
	END IF;
END $$;
