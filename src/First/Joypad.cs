/*
 * Tracks gamepad buttons, the two analog sticks and up to ten screen touches from the PlayStation
 * Mobile input APIs, keeping a current and a previous-frame copy of each value in shared static
 * fields. Init clears the state and stores the target resolution for touch coordinates, then
 * Update is meant to run once per frame. Each Update first copies every current value into its
 * _old partner and then reads fresh data, so callers can detect a press or release by comparing
 * the two. The singleton instance carries no state of its own, because every field is static.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;


namespace First
{
    /// <summary>
    /// Singleton class to update the joypad.
    /// </summary>
    public sealed class Joypad
    {
        // singleton code
        private static readonly Joypad _instance = new Joypad();

        // singletons
        private Joypad() { }

        /// <summary>
        /// Returns the one shared object; all input data is still read through the static fields.
        /// </summary>
        static public Joypad instance
        {
            get { return _instance; }
        } // end public instance


        // joypad stuff
        public static float left_right;
        /// <summary>
        /// Stick positions as GamePadData reports them; the fields ending in 2 hold the right stick
        /// and the others the left stick.
        /// </summary>
        public static float up_down;
        public static float left_right2;
        public static float up_down2;

        public static bool left, right, up, down;
        public static bool l, r;
        public static bool cross, circle, triangle, square;
        public static bool start, selekt;
        public static bool enter;
        public static bool back;

        /// <summary>
        /// Values from the previous Update, for edge tests such as cross &amp;&amp; !cross_old
        /// firing on just one frame per press.
        /// </summary>
        public static float left_right_old;
        public static float up_down_old;
        public static float left_right2_old;
        public static float up_down2_old;

        public static bool left_old, right_old, up_old, down_old;
        public static bool l_old, r_old;
        public static bool cross_old, circle_old, triangle_old, square_old;
        public static bool start_old, selekt_old;
        public static bool enter_old;
        public static bool back_old;

        // screen stuff
        public struct TOUCH
        {
            /// <summary>
            /// The ID comes from the touch system and is used to match the same finger across
            /// frames; x and y are already in the desired resolution.
            /// </summary>
            public int ID;
            public TouchStatus status;
            public int x, y;
            public bool active;
            public bool last_active;
        }

        /// <summary>
        /// Fixed number of touch slots; touches, touches_old and old_slots all have this length.
        /// </summary>
        private const int MAX_TOUCHES = 10;

        /// <summary>
        /// Slots 0 to touch_count - 1 hold this frame's touches, packed in the order Touch.GetData
        /// returned them, so a finger's slot index can change between frames.
        /// </summary>
        public static TOUCH[] touches = new TOUCH[MAX_TOUCHES];
        public static int touch_count = 0;

        public static TOUCH[] touches_old = new TOUCH[MAX_TOUCHES];
        public static int touch_count_old = 0;

        /// <summary>
        /// Target resolution that Update scales touch coordinates to, set by Init.
        /// </summary>
        public static float desired_x, desired_y;

        /// <summary>
        /// Must run before the first Update so the touch arrays hold fresh structs and desired_x
        /// and desired_y are set; otherwise every touch coordinate is multiplied by 0.
        /// </summary>
        public static void Init(float des_x, float des_y)
        {
            left_right = 0f;
            up_down = 0f;

            left = false;
            right = false;
            up = false;
            down = false;

            l = false;
            r = false;

            cross = false;
            circle = false;
            triangle = false;
            square = false;

            start = false;
            selekt = false;

            // Fresh structs start with active and last_active false and ID 0.
            for (int a = 0; a < MAX_TOUCHES; a++)
            {
                touches[a] = new TOUCH();
                touches_old[a] = new TOUCH();
            }

            desired_x = des_x;
            desired_y = des_y;
        }

        /// <summary>
        /// Call once per frame; the previous-frame copies are only right if no frame is skipped or
        /// repeated.
        /// </summary>
        public static void Update()
        {
            // Reads gamepad 0 only.
            GamePadData gamePadData = GamePad.GetData(0);

            // The old copies must be taken before the new reads below overwrite the current
            // values.
            left_old = left;
            right_old = right;
            up_old = up;
            down_old = down;

            l_old = l;
            r_old = r;

            cross_old = cross;
            circle_old = circle;
            triangle_old = triangle;
            square_old = square;

            start_old = start;
            selekt_old = selekt;
            back_old = back;
            enter_old = enter;

            left_right_old = left_right;
            left_right2_old = left_right2;
            up_down_old = up_down;
            up_down2_old = up_down2;

            // Each button is a single bit in the Buttons mask, so a non-zero AND means the button
            // is held this frame.
            left = (gamePadData.Buttons & GamePadButtons.Left) != 0;
            right = (gamePadData.Buttons & GamePadButtons.Right) != 0;
            up = (gamePadData.Buttons & GamePadButtons.Up) != 0;
            down = (gamePadData.Buttons & GamePadButtons.Down) != 0;

            l = (gamePadData.Buttons & GamePadButtons.L) != 0;
            r = (gamePadData.Buttons & GamePadButtons.R) != 0;

            cross = (gamePadData.Buttons & GamePadButtons.Cross) != 0;
            circle = (gamePadData.Buttons & GamePadButtons.Circle) != 0;
            triangle = (gamePadData.Buttons & GamePadButtons.Triangle) != 0;
            square = (gamePadData.Buttons & GamePadButtons.Square) != 0;

            start = (gamePadData.Buttons & GamePadButtons.Start) != 0;
            selekt = (gamePadData.Buttons & GamePadButtons.Select) != 0;
            back = (gamePadData.Buttons & GamePadButtons.Back) != 0;
            enter = (gamePadData.Buttons & GamePadButtons.Enter) != 0;

            left_right = gamePadData.AnalogLeftX;
            left_right2 = gamePadData.AnalogRightX;
            up_down = gamePadData.AnalogLeftY;
            up_down2 = gamePadData.AnalogRightY;

            // Column 0 keeps each slot's previous ID and column 1 keeps 1 if that slot was active,
            // because the flags in touches are cleared next.
            int[,] old_slots = new int[MAX_TOUCHES, 2];
            // make backup
            for (int a = 0; a < MAX_TOUCHES; a++)
            {
                // TOUCH is a struct, so this assignment copies the whole entry into the old array.
                touches_old[a] = touches[a];

                old_slots[a, 0] = touches[a].ID;
                if (touches[a].active == true)
                    old_slots[a, 1] = 1;
                else
                    old_slots[a, 1] = 0;

                // Slots that get no new touch keep their old ID and coordinates but stay inactive,
                // so callers should check active or stay below touch_count.
                touches[a].active = false;
                touches[a].last_active = false;


            }

            // Counts only touches that are down or moving; released touches are not stored.
            int count = 0;
            // work out new
            foreach (var data in Touch.GetData(0))
            {
                if (data.Status == TouchStatus.Down || data.Status == TouchStatus.Move)
                {
                    touches[count].active = true;
                    touches[count].ID = data.ID;
                    // Touch X and Y are offset by 0.5 before scaling, so -0.5 maps to 0 and 0.5
                    // maps to the full desired size; for example X = 0.25 with desired_x = 1196
                    // gives (int)(0.75 * 1196) = 897.
                    touches[count].x = (int)((data.X + 0.5f) * desired_x);
                    touches[count].y = (int)((data.Y + 0.5f) * desired_y);
                    touches[count].status = data.Status;

                    count++;
                }
            }

            // Same previous/current pattern as the buttons, for the number of active touches.
            touch_count_old = touch_count;
            touch_count = count;

            // Compares all ten old slots with all ten new slots, since a finger's slot index can
            // move while its ID stays the same.
            for (int a = 0; a < MAX_TOUCHES; a++)
                for (int b = 0; b < MAX_TOUCHES; b++)
                {

                    // Marks slot b as already held last frame when its ID matches an ID that was
                    // active in the old slot a, wherever that touch sits this frame.
                    if (old_slots[a, 0] == touches[b].ID && touches[b].active == true && old_slots[a, 1] == 1)
                    {
                        touches[b].last_active = true;

                    }
                }
        }
    }
}
