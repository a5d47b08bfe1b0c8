/*
 * Inspector-button helpers: forward color copy and swap for fromNo and toNo to ColorManager,
 * switch the time editor, cycle the lightmap and toggle ground children.
 */
using UnityEngine;

public class InspectorBtn : MonoBehaviour
{
	[Header("変更する色番号")]
	public int fromNo;
	public int toNo;
	public GameObject[] grounds;
	public bool isGroundsActive;
	public GameObject bakeObjectParent;

	public void CopyPaste ()
	{
		ColorManager.Instance.CopyrPasteColor (fromNo,toNo);
	}

	public void Exchange ()
	{
		ColorManager.Instance.ExchangeColor (fromNo,toNo);
	}

	public void ChangeTimeEditor(){
		MainScript.Instance.ChangeTimeEditor ();
	}

	public void ChangeLightMap(){
		// Steps to the next stage and wraps to 0 past the last one: with 3 stages, 2 goes to 3,
		// then 0.
		MainScript.Instance.startStageNo++;
		//範囲チェック
		if(MainScript.Instance.startStageNo>=ColorManager.Instance.worldColorList.Length){
			MainScript.Instance.startStageNo=0;
		}

		LightmapData[] lightmaps = new LightmapData[1];
		lightmaps[0] = new LightmapData();
		lightmaps[0].lightmapFar = ColorManager.Instance.worldColorList[MainScript.Instance.startStageNo].lightMap;
		LightmapSettings.lightmaps = lightmaps;
	}

	public void ChangeGroundActive(){
		// The first child of the first ground decides the flipped state that all children get.
		isGroundsActive=!grounds[0].transform.GetChild (0).gameObject.activeSelf;

		for (int i = 0; i < grounds.Length; i++) {
			for (int j = 0; j < grounds[i].transform.childCount; j++) {
				grounds [i].transform.GetChild (j).gameObject.SetActive (isGroundsActive);
			}
		}
	}
}
