-- BarrierFrame SQLComm: prdTreeNodeMove(UID, type, target UID, target type, parent UID, parent type), called when
-- an object is dragged in the organisation tree. Types: 2 company, 3 department, 4 class, 5 user, 6 computer.
-- A department goes under the target with its whole subtree (ancestors in US_DEP_PARENT_SEARCH, company);
-- a class goes to the target department with its computers and users; a user leaves its parent class or
-- department for the target; a computer goes to the target department or class. Returns NULL on success,
-- else the reason (nothing is changed then).
CREATE OR REPLACE FUNCTION prdTreeNodeMove(strMove varchar, nMove integer, strTarget varchar, nTarget integer,
	strMoveParent varchar, nMoveParent integer)
RETURNS varchar
LANGUAGE plpgsql AS $$
DECLARE
	strFromDep	varchar(10);
	strToDep	varchar(10);
	rec			record;
BEGIN
	-- a class stands in its department
	IF nTarget = 4 THEN
		SELECT dep_uid INTO strToDep FROM bf_class_m WHERE class_id = strTarget;
	ELSE
		strToDep := strTarget;
	END IF;
	IF nMoveParent = 4 THEN
		SELECT dep_uid INTO strFromDep FROM bf_class_m WHERE class_id = strMoveParent;
	ELSE
		strFromDep := strMoveParent;
	END IF;

	IF nMove = 3 AND nTarget IN (2, 3) THEN
		UPDATE us_department_m SET p_dep_uid = strTarget,
			show_order = (SELECT count(*) FROM us_department_m WHERE p_dep_uid = strTarget) + 1
			WHERE dep_uid = strMove;
		IF NOT FOUND THEN
			-- source not found
			RETURN U&'\79FB\52D5\5143\304C\898B\3064\304B\308A\307E\305B\3093: ' || strMove;
		END IF;

		-- every department of the subtree keeps its ancestors up to the moved one and takes the target's above it
		DELETE FROM us_dep_parent_search s USING us_dep_parent_search m
			WHERE m.l_dep_uid = strMove AND s.dep_uid = m.dep_uid AND s.level_no > m.level_no;
		INSERT INTO us_dep_parent_search (dep_uid, level_no, l_dep_uid)
			SELECT m.dep_uid, m.level_no + t.level_no + 1, t.l_dep_uid
			FROM us_dep_parent_search m, us_dep_parent_search t WHERE m.l_dep_uid = strMove AND t.dep_uid = strTarget;

		-- and the target's company
		UPDATE us_department_m d SET co_uid = t.co_uid, co_code = t.co_code, co_name = t.co_name
			FROM us_department_m t, us_dep_parent_search m
			WHERE t.dep_uid = strTarget AND m.l_dep_uid = strMove AND d.dep_uid = m.dep_uid;
		UPDATE us_attached_m a SET co_uid = d.co_uid, co_code = d.co_code, co_name = d.co_name
			FROM us_department_m d, us_dep_parent_search m
			WHERE m.l_dep_uid = strMove AND d.dep_uid = m.dep_uid AND a.dep_uid = d.dep_uid;
		UPDATE us_uid_m u SET co_code = d.co_code
			FROM us_department_m d, us_dep_parent_search m
			WHERE m.l_dep_uid = strMove AND d.dep_uid = m.dep_uid AND u.uid_kind = '02' AND u.unique_identity = d.dep_uid;

	ELSIF nMove = 4 AND nTarget IN (2, 3) THEN
		SELECT dep_uid INTO strFromDep FROM bf_class_m WHERE class_id = strMove;
		IF NOT FOUND THEN
			RETURN U&'\79FB\52D5\5143\304C\898B\3064\304B\308A\307E\305B\3093: ' || strMove;
		END IF;
		UPDATE bf_class_m SET dep_uid = strTarget WHERE class_id = strMove;
		UPDATE bf_computer_m SET dep_uid = strTarget WHERE class_id = strMove;
		FOR rec IN SELECT mbr_uid FROM bf_class_user_m WHERE class_id = strMove ORDER BY mbr_uid LOOP
			PERFORM fncAttachMember(rec.mbr_uid, strFromDep, strTarget, false);
		END LOOP;

	ELSIF nMove = 5 AND nTarget IN (2, 3, 4) AND strToDep IS NOT NULL THEN
		IF NOT EXISTS (SELECT 1 FROM us_member_m WHERE mbr_uid = strMove) THEN
			RETURN U&'\79FB\52D5\5143\304C\898B\3064\304B\308A\307E\305B\3093: ' || strMove;
		END IF;
		IF nMoveParent = 4 THEN
			DELETE FROM bf_class_user_m WHERE class_id = strMoveParent AND mbr_uid = strMove;
		END IF;
		IF nTarget = 4 THEN
			INSERT INTO bf_class_user_m (class_id, mbr_uid) VALUES (strTarget, strMove) ON CONFLICT DO NOTHING;
		END IF;
		PERFORM fncAttachMember(strMove, strFromDep, strToDep, false);

	ELSIF nMove = 6 AND nTarget IN (2, 3, 4) AND strToDep IS NOT NULL THEN
		UPDATE bf_computer_m SET dep_uid = strToDep, class_id = CASE WHEN nTarget = 4 THEN strTarget ELSE '' END
			WHERE computer_id = strMove;
		IF NOT FOUND THEN
			RETURN U&'\79FB\52D5\5143\304C\898B\3064\304B\308A\307E\305B\3093: ' || strMove;
		END IF;

	ELSE
		-- cannot be moved
		RETURN U&'\79FB\52D5\3067\304D\306A\3044\7A2E\985E\3067\3059';
	END IF;

	RETURN NULL;
EXCEPTION WHEN OTHERS THEN
	RETURN SQLERRM;
END $$;
