using UnityEngine;

/// <summary>
/// PlayerPrefsに保存するKeyを決めておく
/// </summary>
public class DataManager : SingletonMonoBehaviour<DataManager> {

    /// <summary>
    /// 言語設定
    /// </summary>
    public const string LANGUAGE = "LANGUAGE";
    /// <summary>
    /// 処理落ち設定
    /// </summary>
    public const string PERFORMANCE = "PERFORMANCE";
    /// <summary>
    /// 操作設定
    /// </summary>
    public const string CONTROL = "CONTROL";

    /// <summary>
    /// チュートリアル終了
    /// </summary>
    public const string TUTORIAL_FINISH = "TUTORIAL_FINISH";

    /// <summary>
    /// 最高飛距離
    /// </summary>
    public const string BEST_DISTANCE = "BEST_DISTANCE";

    /// <summary>
    /// 総飛距離
    /// </summary>
    public const string TOTAL_DISTANCE = "TOTAL_DISTANCE";

    /// <summary>
    /// レベル設定
    /// </summary>
    public const string LEVEL = "LEVEL";
    /// <summary>
    /// 速度レベル
    /// </summary>
    public const string SPEED_LEVEL = "SPEED_LEVEL";
    /// <summary>
    /// ボーナスタイムレベル
    /// </summary>
    public const string TIME_LEVEL = "TIME_LEVEL";

    /// <summary>
    /// 総ポイント
    /// </summary>
    public const string TOTAL_POINT = "TOTAL_POINT";

    /// <summary>
    /// BGM設定
    /// </summary>
    public const string BGM = "BGM";
    /// <summary>
    /// SE設定
    /// </summary>
    public const string SE = "SE";

    /// <summary>
    /// 開始回数
    /// </summary>
    public const string PLAY_COUNT = "PLAY_COUNT";

    /// <summary>
    /// ポイント動画視聴回数
    /// </summary>
    public const string POINT_VIDEO_COUNT = "POINT_VIDEO_COUNT";
    /// <summary>
    /// 復活動画視聴回数
    /// </summary>
    public const string REVIVE_VIDEO_COUNT = "REVIVE_VIDEO_COUNT";


    /// <summary>
    /// 広告削除課金
    /// </summary>
    public const string IS_PURCHASED_USER = "IS_PURCHASED_USER";
    /// <summary>
    /// このバージョンでレビュー済み
    /// </summary>
    public const string IS_REVIEWED_USER = "IS_REVIEWED_USER";
    /// <summary>
    /// レベルアップするのに必要な飛距離
    /// </summary>
    public const string LEVEL_UP_DISTANCE = "LEVEL_UP_DISTANCE";
    /// <summary>
    /// 速度を上げるのに必要な値段リスト
    /// </summary>
    public const string LEVEL_SPEED_PRICE = "LEVEL_SPEED_PRICE";
    /// <summary>
    /// 効率を上げるのに必要な値段リスト
    /// </summary>
    public const string LEVEL_TIME_PRICE = "LEVEL_TIME_PRICE";

}
