using UnityEngine;

public class Data
{
    public static int is_sound = 1;
    public static int is_music = 1;
    public static string key_sound = "block3d_key_sound";
    public static string key_music = "block3d_key_music";

    public const float B_TOP = 4.046f; // Vị trí cao nhất của khung bàn cờ
    public const float B_LEFT = -2.99f; // Vị trí trái nhất của khung bàn cờ


    /// <summary>
    /// BlockNew also hardcodes 7 as the last index, so changing this needs both places.
    /// </summary>
    public static int col_row = 8;  // Số dòng và số hàng
    public static float distanceBlock = 0.856f;
    public static float scale_bottom = 0.4f;
    public static float scale_block_off = 0.96f;
    public static float scale_lid_off = 0.97f;
    public static bool is_replay = false;
    public static int count_replay = 0;

    public static int idPopup = 0;

    //Thuát toán đổi từ ma trận sang vị trí
    public static Vector3 MatrixToPosition(int i, int j)
    {
        float x_res = j * (distanceBlock + 0.001f) + B_LEFT;
        float y_res = B_TOP - distanceBlock * i;
        return new Vector3(x_res, y_res, 0);
    }
    //Thuát toán đổi từ vị trí sang ma trậ
    public static BPoint PositionToMatrix(Vector3 pos)
    {
        // Rounding snaps any point within half a cell to that cell. Results can fall outside 0..7,
        // so callers check bounds.
        int i = Mathf.RoundToInt((B_TOP - pos.y) / (distanceBlock));
        int j = Mathf.RoundToInt((pos.x - B_LEFT) / (distanceBlock + 0.001f));
        return new BPoint(i, j);
    }

    public static string placementIDUnityAds = "rewardedVideo";

    public static int idSelectAvatar;

    public static string key_idSelectAvatar = "block3d_key_idSelectAvatar";

    public static int positionServer;

    public static string link_store = "https://play.google.com/store/apps/details?id=com.example.blockgame";
}
