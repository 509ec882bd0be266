using System;

namespace INFRA.MSAutomation
{
    /// <summary>
    /// One application bit and one version bit; 365 replaces V2016 once the drawing tab is found.
    /// </summary>
    [Flags]
    public enum E_APP_TYPE
    {
        UNKNOWN = 0,
        V2010 = 0x01,
        V2013 = 0x02,
        V2016 = 0x04,
        V365 = 0x08,
        POWERPOINT = 0x10,
        EXCEL = 0x20,
        WORD = 0x40,
    }

    /// <summary>
    /// TreeWalker steps: first child, last child, next sibling, previous sibling, parent.
    /// </summary>
    public enum E_T_NAVI { FC, LC, NS, PS, PA }

    /// <summary>
    /// PEN, HIGHLIGHTER and ERASE are the slots of the pen tab's write tools.
    /// </summary>
    public enum E_DRAW_TYPE
    {
        UNKNOWN = -1,
        PEN = 0,
        HIGHLIGHTER = 1,
        ERASE = 2,
    }

    /// <summary>
    /// Value minus 1 indexes the colour tables of SelectColorElement.
    /// </summary>
    public enum PEN_COLOR_TYPE
    {
        COLOR_NONE = 0,
        COLOR_WHITE,
        COLOR_BLACK,
        COLOR_BLUE,
        COLOR_RED,
        COLOR_MAX,
    }

    /// <summary>
    /// Button numbers of SendButtonControl; 0 is the pointer.
    /// </summary>
    public enum E_ACTION_TYPE
    {
        SEND_POINT = 0,
        DRAW_PEN,
        DRAW_HIGHLIGHTER,
        DRAW_ERASER,
        SEND_LASER,
        PREV_PAGE,
        NEXT_PAGE,
        SLIDE_SHOW,
        SEND_ARROW,
        UNKNOWN,
    }

    /// <summary>
    /// 0 to 4 are the columns of the office name table.
    /// </summary>
    public enum E_UI_DISPLAY_LANGUAGE
    {
        UI_DISP_UNKNOWN_LAN = -1,
        UI_DISP_LAN_KO_KR = 0,
        UI_DISP_LAN_EN_US,
        UI_DISP_LAN_JA_JP,
        UI_DISP_LAN_ES_ES,
        UI_DISP_LAN_ZH_CN,
    }

    /// <summary>
    /// The board's pen numbers, as Engine.SelectedPenNumber holds them.
    /// </summary>
    public enum E_INKTOOL_TYPE
    {
        PEN1 = 1,
        PEN2 = 2,
    }
}
