/*
 * Collects the 18 character anchor objects under this object into one array when Start runs, then
 * places and removes character models on them. Children named L1 to L9 fill slots 0 to 8 and R1 to
 * R9 fill slots 9 to 17, so each team is a 3x3 grid, and the first three cells of each side are
 * enlarged. ShowModel loads a model by name and parents an instance under a slot's anchor at zero
 * local position and rotation and unit scale, while DeleteCharacter destroys a slot's first child.
 * Both depend on Start having filled the array.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Battle position control.
/// </summary>
public class BattlePositionControl : MonoBehaviour
{
	private const int ROW_LINE = 3;
	
	private const string LEFT_TEAMNAME = "L{0}";
	private const string RIGHT_TEAMNAME = "R{0}";
	//18個位置
	public GameObject[] CharacterPointAy = new GameObject[18];

	// Use this for initialization
	void Start () {
        // Runs 9 times, once per grid cell; each pass fills one left and one right slot.
        for (int avalue = 0; avalue < (ROW_LINE * ROW_LINE); avalue++)
        {
            InitCharacter(LEFT_TEAMNAME, avalue);
            InitCharacter(RIGHT_TEAMNAME, avalue);
        }
	}
	
    private void InitCharacter(string teamName, int avalue)
    {
        // Child names are 1-based while indices are 0-based, e.g. avalue 0 with "L{0}" gives "L1".
        string teamObjName = string.Format(teamName, avalue + 1);
        GameObject targetGameObject = GameObjectUtil.FindChildGameObjectByName(gameObject, teamObjName);
        // Cells 0 to 2, the first three of each team, get a 1.3 scale.
        if (avalue <= 2)
        {
            targetGameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
        }
        int index = avalue;
        if (teamName == RIGHT_TEAMNAME)
        {
            // Right-team slots follow the nine left ones, e.g. R4 (avalue 3) lands at index 12.
            index += ROW_LINE * ROW_LINE;
        }
        CharacterPointAy[index] = targetGameObject;
    }

    //如果有出現角色模型，刪除角色模型
    private void DeleteCharacter(int id)
    {
        // Valid ids are 0 to 17; anything else is ignored.
        if (id < 0 || id >= ROW_LINE * ROW_LINE * 2)
        {
            return;
        }
        // Only the first child is destroyed, so one model per anchor is assumed.
        if (CharacterPointAy[id].transform.childCount > 0)
        {
            Destroy(CharacterPointAy[id].transform.GetChild(0).gameObject);
        }
    }

    private IEnumerator ShowModel(int index, string modelName)
    {
        if (index < 0 || index >= ROW_LINE * ROW_LINE * 2)
        {
            yield break;
        }
        if (!IsNeedShowModel(index))
        {
            yield break;
        }
        // Waits until the load finishes; the callback parents the new instance under the anchor
        // and resets its local pose.
        yield return CoroutineManager.StartCoroutineEx(RMS.Inst.LoadEx(modelName, null, (obj2) =>
        {
            GameObject BgObj = Instantiate(obj2) as GameObject;
            BgObj.transform.parent = CharacterPointAy[index].transform;
            BgObj.transform.localPosition = Vector3.zero;
            BgObj.transform.localScale = Vector3.one;
            BgObj.transform.localRotation = Quaternion.identity;
        }, null)).coroutine;
    }

    /// <summary>
    /// Returns false only when line is 1 or 3 and row is not 2; every other combination is shown.
    /// </summary>
    private bool IsNeedShowModel(int row, int line)
    {
        if (1 == line || ROW_LINE == line)
        {
            if (2 != row)
            {
                return false;
            }
        }
        return true;
    }

    private bool IsNeedShowModel(int index)
    {
        // Reduces to the cell within one team, e.g. index 15 gives 6, a corner, so no model is
        // shown.
        int i = index % (ROW_LINE * ROW_LINE);
        if (0 == i || 2 == i || 6 == i || 8 == i)
        {
            return false;
        }
        return true;
    }

}
