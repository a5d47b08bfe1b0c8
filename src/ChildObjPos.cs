/*
 * Records each child's local position and rotation in arrays indexed by child order, and toggles
 * all children on or off together, both from the component's context menu.
 */
using UnityEngine;

public class ChildObjPos : MonoBehaviour
{
	[SerializeField]
	public Vector3[] childPosition;
	[SerializeField]
	public Vector3[] childRotation;

	//リストを追加
	//ボタン経由でエディター上の初期値を作成
	[ContextMenu("Setup")]
	void Setup()
	{
		childPosition = new Vector3[transform.childCount];
		childRotation = new Vector3[transform.childCount];
		for (int i = 0; i < transform.childCount; i++)
		{
			childPosition[i] = transform.GetChild(i).transform.localPosition;
			childRotation[i] = transform.GetChild(i).transform.localEulerAngles;
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	[ContextMenu("Active")]
	void Active()
	{
		// Child 0's state, inverted, is applied to every child, so mixed states become uniform;
		// this needs at least one child.
		bool tempActive=transform.GetChild (0).gameObject.activeSelf;
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(!tempActive);
		}
	}
}
