/*
 * Game-wide enumerations, one plain data struct and one event delegate, none with behaviour of its
 * own. Members without explicit values count up from zero in declaration order. A member's
 * position is therefore its integer value, and the first member is what a field left at its
 * default holds.
 */
using System;

namespace First {
    // BUTTONS
    public enum BUTTONS
    {
        /// <summary>
        /// NONE is 0, so a BUTTONS field left at its default reads as no button.
        /// </summary>
        NONE            ,

        BACK            ,
        LEFT            ,

        RIGHT           ,
        PLAY            ,

        TUTORIAL        ,
        OPTIONS         ,

        HELP            ,
        CONFIRM         ,

        MAZES           ,
        CREDITS         ,

        SCORES          ,
        EXTRAS          ,

        START           ,
        UP              ,
        DOWN            ,

        GLOBAL          ,
        LOCAL           ,

        CONTROL         ,
        MUSIC           ,

        EFFECTS         ,
        TROPHIES        ,

        SAVE            ,
        LOAD            ,

        RESUME          ,
        RESTART         ,

        QUIT            ,
        RESTART_YES     ,

        RESTART_NO      ,
        QUIT_YES        ,

        QUIT_NO         ,
        OVER_YES        ,

        OVER_NO         ,
        SCORE_UP        ,

        SCORE_DOWN      ,
        /// <summary>
        /// TROPHY_0 to TROPHY_19 run without gaps from 35 to 54, so TROPHY_0 plus n is TROPHY_n.
        /// For example, TROPHY_0 + 3 gives TROPHY_3, value 38.
        /// </summary>
        TROPHY_0        ,

        TROPHY_1        ,
        TROPHY_2        ,

        TROPHY_3        ,
        TROPHY_4        ,

        TROPHY_5        ,
        TROPHY_6        ,

        TROPHY_7        ,
        TROPHY_8        ,

        TROPHY_9        ,
        TROPHY_10       ,

        TROPHY_11       ,
        TROPHY_12       ,

        TROPHY_13       ,
        TROPHY_14       ,

        TROPHY_15       ,
        TROPHY_16       ,

        TROPHY_17       ,
        TROPHY_18       ,

        TROPHY_19       ,

        /// <summary>
        /// LEVEL_0 to LEVEL_11 likewise run from 55 to 66, so LEVEL_0 plus a level index of 4 gives
        /// LEVEL_4, value 59.
        /// </summary>
        LEVEL_0         ,
        LEVEL_1         ,

        LEVEL_2         ,
        LEVEL_3         ,

        LEVEL_4         ,
        LEVEL_5         ,

        LEVEL_6         ,
        LEVEL_7         ,

        LEVEL_8         ,
        LEVEL_9         ,

        LEVEL_10        ,
        LEVEL_11        ,

        SCORELOOP       ,

        /// <summary>
        /// These language buttons are listed UK, ITALY, GERMANY, SPAIN, FRANCE, unlike the LANGUAGE
        /// enum's order of UK, FRANCE, ITALY, GERMANY, SPAIN. Subtracting UK from one of these does
        /// not give the matching LANGUAGE.
        /// </summary>
        UK              ,
        ITALY           ,

        GERMANY         ,
        SPAIN           ,

        FRANCE          ,
        LANGUAGE        ,
        GO              ,
        VELOCITY        ,
        COCONUT         ,
    }

    // CLEAR
    public enum CLEAR
    {
        NONE           ,

        SPRITES        ,
        TEXT           ,

        BOTH           ,
        GAME           ,
    }

    // COLOURS
    public enum COLOURS
    {
        WHITE          ,
        GREEN          ,

        PINK           ,
        BLUE           ,
        ORANGE         ,

        YELLOW         ,
        PURPLE         ,
    }
    /// <summary>
    /// Being a struct, each assignment copies all seven fields. A default instance has a null text,
    /// a false is_image and zero in every int.
    /// </summary>
    public struct Credit_Line
    {
        public int      font       ;
        public int      py         ;
        public int      height     ;

        public int      sprite     ;

        public string   text       ;
        public bool     is_image   ;
        public int      image      ;
    }

    // DIRECTION
    public enum DIRECTION
    {
        /// <summary>
        /// The values 0 to 3 go left, up, right, down, a clockwise order, so adding 1 modulo 4
        /// turns a quarter turn clockwise. RIGHT (2) + 1 is DOWN (3), and DOWN (3) + 1 wraps to
        /// LEFT (0).
        /// </summary>
        LEFT            ,
        UP              ,

        RIGHT           ,
        DOWN            ,
    }

    // FONTS
    public enum FONTS
    {
        FONT_SYSTEM     ,
        FONT_BIG        ,

        FONT_LITTLE     ,
        FONT_TEENY      ,
    }

    // GAME_OVER
    public enum GAME_OVER
    {
        /// <summary>
        /// BOTTOM, TOP and TIME have the values 0, 1 and 2, the same as STATES.GAME_OVER_BOTTOM,
        /// GAME_OVER_TOP and GAME_OVER_TIME. A cast between the two enums therefore maps each to
        /// its counterpart.
        /// </summary>
        BOTTOM          ,
        TOP             ,

        TIME            ,
    }

    // KEYBOARD
    public enum KEYBOARD
    {
        NONE            ,
        WAITING         ,

        RESULT          ,
    }

    // LANGUAGE
    public enum LANGUAGE
    {
        UK              ,
        FRANCE          ,

        ITALY           ,
        GERMANY         ,

        SPAIN           ,
    }

    // OBJECT_TYPE
    public enum OBJECT_TYPE
    {
        // base types
        WHEEL               ,
        BAR                 ,

        NODE                ,
        GRAPHIC             ,

        TIMER               ,

        /// <summary>
        /// TOTAL is 5 and sits between the base types and the stage entries, so REACTOR takes 6.
        /// </summary>
        TOTAL               ,

        // stage
        REACTOR             ,
        PAUSE               ,

        // bar types
        DORMANT_BAR         ,

        // wheel types
        BAD_WHEEL           ,

        BEDLAM1_WHEEL       ,
        BEDLAM2_WHEEL       ,

        BEDLAM3_WHEEL       ,
        INVISI_WHEEL        ,

        NUMBER_WHEEL        ,
        PAIRS_WHEEL         ,

        SEQUENCE_WHEEL      ,
        ARROWS_WHEEL        ,

        SWIPE_WHEEL         ,
        PAIRS_WHEEL_SLAVE   ,
        FREEZE_WHEEL        ,
        SCORE_WHEEL         ,
        MESSAGE             ,
    }

    // PAUSE_MODE
    public enum PAUSE_MODE
    {
        UNPAUSED        ,
        PAUSED          ,

        RESTART_YES_NO  ,
        QUIT_YES_NO     ,

        SKIP
    }
    public enum POWERUPS
    {
		/// <summary>
		/// NONE is set to -1, so BAD takes 0 and the numbered entries sit one below their names:
		/// TWO is 1, THREE 2, FOUR 3, FIVE 4. A POWERUPS field left at its default therefore holds
		/// BAD, not NONE.
		/// </summary>
		NONE = -1       ,
        BAD             ,
        TWO             ,
        THREE           ,
        FOUR            ,
        FIVE            ,
        PAIRS           ,
        ARROWS          ,
        BEDLAM          ,
        BEDLAM_REVERSE  ,
        SCORE           ,
        FREEZE          ,
        // tutorials
        TUT_PAIRS       ,
        /// <summary>
        /// The tutorial entries continue the count after FREEZE (10): TUT_PAIRS is 11, this one is
        /// 12, and so on up to TUT_CLOCK_FREEZE at 17.
        /// </summary>
        TUT_BEDLAM      ,
        TUT_UNDETECTED  ,
        TUT_BAD         ,
        TUT_MULTIPLE    ,
        TUT_GAUGE_FREEZE,
        TUT_CLOCK_FREEZE,
    }
    public enum SCREENS
    {
        NONE           ,
        STARTUP        ,
        MAIN_MENU      ,

        GAME_OVER      ,
    }
    public enum SPECIAL
    {
        NONE            ,
        FADE_OUT        ,

        HACK            ,
    }
    public enum STATES
    {
        /// <summary>
        /// GAME_OVER_BOTTOM is 0, so a STATES field left at its default is this state rather than
        /// STARTUP (3).
        /// </summary>
        GAME_OVER_BOTTOM        ,
        GAME_OVER_TOP           ,

        GAME_OVER_TIME          ,
        STARTUP                 ,

        LANGUAGE                ,
        MAIN_MENU               ,

        PLAY                    ,
        DEAD_BOTTOM             ,

        DEAD_TOP                ,
        DEAD_TIME               ,

        OPTIONS                 ,
        TROPHIES                ,

        TROPHY                  ,
        CREDITS                 ,

        /// <summary>
        /// HELP1 to HELP15 run without gaps from 14 to 28, so HELP1 plus a page offset of 2 gives
        /// HELP3.
        /// </summary>
        HELP1                   ,
        HELP2                   ,

        HELP3                   ,
        HELP4                   ,

        HELP5                   ,
        HELP6                   ,

        HELP7                   ,
        HELP8                   ,

        HELP9                   ,
        HELP10                  ,

        HELP11                  ,
        HELP12                  ,

        HELP13                  ,
        HELP14                  ,

        HELP15                  ,
        SCORES                  ,

        LEVEL_SELECT            ,
        WIN                     ,

        WIN_NEXT                ,
        WIN_CONTINUE            ,

        WIN_PROFANITY           ,
        ERROR                   ,

        ERROR_POST              ,
        OPT_LANGUAGE            ,

        OPT_EXTRAS              ,
        WIN_FAKE                ,
    }

    /// <summary>
    /// Has the same parameter list as System.EventHandler, so any method written for EventHandler
    /// also fits this delegate.
    /// </summary>
    public delegate void Special_Case_Event_Handler(object source, EventArgs e);

    // TUTORIAL
    public enum TUTORIAL
    {
        NONE            ,
        BEGIN           ,

        TOUCH_PODS      ,
        KEEP_COLLECTING ,

        BALANCED        ,
        BIT_TOO_MUCH_FUEL   ,

        TOO_MUCH_FUEL   ,
        NOT_ENOUGH      ,

        MISSED          ,
    }
}
