/*
 * Enumerates message kinds, with implicitly numbered members first and an explicitly numbered
 * block from 0xbd3a on.
 */
namespace JALLATIX.EIVS.CoreService.Utils
{
    public enum CommonMessagerEnum
    {
        #region TVWall Model...
        /// <summary>
        /// Implicit numbering starts at 0 here, so inserting a member anywhere before
        /// PTZ_PRESET_CRUISE_START, which is 43, shifts every later implicit value.
        /// </summary>
        AddTVWall,
        EditTVWall,
        ReNameTVWall,
        DeleteTVWall,
        TVWallBeforeLayout,
        AddReplayTVWall,
        EditReplayTVWall,
        ReNameReplayTVWall,
        DeleteReplayTVWall,
        TVWallReplayBeforeLayout,
        TvWallEvent,
        #endregion

        SelectCamera,
        SelectCameraGroup,
        SelectWindow,
        SelectSequence,
        SelectTvWall,
        SelectMonitor,

        /// <summary>
        /// OK and CANCEL take the values 17 and 18.
        /// </summary>
        OK,
        CANCEL,

        #region 云台控制
        /// <summary>
        /// The PTZ members run from 19 for PTZ_STOP to 43 for PTZ_PRESET_CRUISE_START.
        /// </summary>
        PTZ_STOP,
        PTZ_UP,
        PTZ_DOWN,
        PTZ_LEFT,
        PTZ_RIGHT,
        PTZ_TELE,
        PTZ_WIDE,
        PTZ_APERTURE_CLOSE,
        PTZ_APERTURE_OPEN,
        PTZ_FOCUS_NEAR,
        PTZ_FOCUS_FAR,
        PTZ_LEFT_UP,
        PTZ_LEFT_DOWN,
        PTZ_RIGHT_UP,
        PTZ_RIGHT_DOWN,
        PTZ_VIDEO_CHANGE,
        PTZ_VIDEO_CANCEL,
        PTZ_MODE_CHANGE,
        PTZ_MON_CHANGE,
        PTZ_CAM_CHANGE,
        PTZ_SCREEN_CHANGE,
        PTZ_ADD_PRESET,
        PTZ_PRESET,
        PTZ_PRESET_CRUISE_STOP,
        PTZ_PRESET_CRUISE_START,
        #endregion


        /// <summary>
        /// Explicit values from here on keep this block fixed however the members above change.
        /// </summary>
        PLAY_SEQUENCE_START = 0xbd3a,
        PLAY_SEQUENCE_STOP = 0xbd3b,
        HIDDEN_ALARMPOPUP = 0xbd3c,
        SET_LAYOUT = 0xbd3d,
        PLAY_SEQUENCE_PREVIEW = 0xbd3e,
        PLAY_SEQUENCE_NEXT = 0xbd3f,
        CAPTURE_LOCAL_PLAT = 0xbd40,
        RECORD_LOCAL_PLAT = 0xbd41,
        DISPLAY = 0xbd42,

        #region 获取绑定数据...
        /// <summary>
        ///数据绑定 获取录像资源
        /// </summary>
        GET_DEVICE_GROUP_LIST = 0xbd43,
        /// <summary>
        /// Members without a value continue from 0xbd43, so GET_DEVICE_LIST is 0xbd44 and
        /// GET_PRESETS ends at 0xbd49.
        /// </summary>
        GET_DEVICE_LIST,
        /// <summary>
        ///数据绑定 获取录像资源状态
        /// </summary>
        GET_DEVICE_STATUS,
        GET_TVWALL_STATUS,
        /// <summary>
        ///数据绑定 获取指定窗口实况播放状态
        /// </summary>
        GET_REALPLAY_WINDOW_STATUS,
        /// <summary>
        ///数据绑定 获取指定窗口回放状态
        /// </summary>
        GET_PLAYBACK_WINDOW_STATUS,
        /// <summary>
        ///数据绑定 获取预览屏幕预置位列表
        /// </summary>
        GET_PRESETS
        #endregion
    }
}
