/*
 * Each analytics event becomes one line in the Unity log, giving category, action, label and
 * value; nothing is sent.
 */
using UnityEngine;

/// <summary>
/// 統計を送る。解析サービスにはつながず、イベントをログに出す
/// </summary>
public class AnalyticsManager : SingletonMonoBehaviour<AnalyticsManager>
{
	public void SendAnalytics( string _category, string _action, string _label, long _value )
	{
		Debug.Log( "Analytics: " + _category + " / " + _action + " / " + _label + " / " + _value );
	}
}
