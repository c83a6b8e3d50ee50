/*
 * Simulates round balls that move under per-ball gravity and bounce off straight-segment ledges,
 * all held in fixed-size slot arrays. Callers run Init, create ledges and balls, then call Update
 * once per frame and read positions, velocities and collision reports through the getters. Update
 * advances a shared timer and moves each active ball through Update_Object. It then tests the ball
 * against every active ledge's segments with Find_Intersection, pushes it out of any overlap and
 * rebounds its velocity with Bouncy. Each VEC's length, unit direction and normals are refreshed
 * by Update_Vector. Velocity is stored per time unit, scaled to a per-frame displacement during
 * the step, and scaled back at its end.
 */
using System;
using Sce.PlayStation.Core;

namespace First
{
    public class Bounce
    {
        public float ret = 0;

        public const float RADIUS = 6;
        public const float RADIUS_SCALER = 0;
        public const float SPRITE_LOOK_AHEAD = 0.3f;
        /// <summary>
        /// Applied to horizontal velocity only, once per Update; after 100 frames a horizontal
        /// speed keeps about 0.995^100 ≈ 0.61 of its value.
        /// </summary>
        public const float DAMPING = 0.995f;
        public const int MAX_BALLS = 60;
        public const int MAX_LEDGES = 20;
        public const float MY_PI = 3.1415927f;

        /// <summary>
        /// The clamp acts on each velocity axis separately, so a ball can reach maxV on both axes
        /// at once.
        /// </summary>
        public float maxV = 8.9f;
        public const float GRAVITY = 0.15f;

        /// <summary>
        /// One slot per ball; a slot is live only while active is true, and its index is the handle
        /// Create_Ball returns.
        /// </summary>
        VEC[] balls = new VEC[MAX_BALLS];
        /// <summary>
        /// Each row is one ledge. Columns from 1 hold its segments, and column 1 also carries the
        /// ledge-wide active flag, boost, type, level_object and number_of_corners that every check
        /// reads.
        /// </summary>
        public VEC[,] ledges = new VEC[MAX_LEDGES, 15];


        //used as exception catchers
        public int timer = 0;
        public int error = 0;


        public float[] ledge_rotation = new float[MAX_LEDGES];
        /// <summary>
        /// Index of the last ledge the ball touched, or -1; written by Update and read-and-cleared
        /// by Has_Ball_Collided.
        /// </summary>
        public int[] ball_collision = new int[MAX_BALLS];
        public float gravity = GRAVITY;
        /// <summary>
        /// Indexed by a ball's type in Update_Object, so every type passed to Create_Ball must lie
        /// in 0..MAX_BALLS-1.
        /// </summary>
        public float[] gravities = new float[MAX_BALLS];
        /// <summary>
        /// Stored offset of each ledge; Set_Ledge_Position moves the segments by the difference
        /// from this value, not to absolute coordinates.
        /// </summary>
        public VECTOR2[] initial_positions = new VECTOR2[MAX_LEDGES];

        public struct VEC //basically the same as a Vector2.
        {
            /// <summary>
            /// p0 is the start (for a ball, its committed position) and p1 the end (its tentative
            /// next position).
            /// </summary>
            public VECTOR2 p0;
            public VECTOR2 p1;
            public float vx, vy;
            public float b, f;
            public float r;
            /// <summary>
            /// Filled by Update_Vector: len is the length of (vx,vy), dx,dy its unit direction, and
            /// lx,ly and rx,ry its two perpendiculars.
            /// </summary>
            public float len, dx, dy, lx, ly, rx, ry;
            /// <summary>
            /// lastTime is the timer value at the ball's previous step; timeFrame is the step
            /// length used to turn the displacement back into velocity.
            /// </summary>
            public float thisTime, lastTime, time, timeFrame;
            public int type; //what type of object collided with sprites
            public int ledge; //which ledge did we hit?
            public bool active;

            //just to remove the need to update objects constantly in main body
            public int level_object;//which level object is this?
            public float boost;
            public int number_of_corners; //how many corners this ledge has.
            public bool hidden; //whether we want this to exist or not
        }
        public struct VECTOR2 //Vector2 class;
        {
            public float X, Y;
        }

        /// <summary>
        /// Scratch structs reused by the helpers instead of locals; because VEC is a struct, each
        /// returned value is a copy and stays valid after the next call overwrites the field.
        /// </summary>
        private VEC vv = new VEC();
        private VEC vbounce = new VEC();
        private VEC vb = new VEC();
        private VEC proj = new VEC();
        private VEC v3 = new VEC();
        private VEC v4 = new VEC();
        private VEC v = new VEC();
        private VEC proj1 = new VEC();
        private VEC proj2 = new VEC();
        private VEC projection = new VEC();


        //constructor for class;
        public Bounce()
        {
            int i;



            // Every slot starts inactive; number_of_corners stays 0 until Init sets it to 2, so
            // Init must run before any ledge can collide.
            for (i = 0; i < MAX_BALLS; i++)
            {
                balls[i] = new VEC();
                balls[i].active = false;
                gravities[i] = gravity;
            }
            for (i = 0; i < MAX_LEDGES; i++)
            {
                int j;
                for (j = 0; j < 15; j++)
                {
                    ledges[i, j] = new VEC();
                    ledges[i, j].active = false;
                }
                initial_positions[i] = new VECTOR2();
            }

        }
        /// <summary>
        /// Resets offsets, rotations and activity of every slot but keeps segment points and
        /// boosts; a later Create call overwrites the points it uses.
        /// </summary>
        public void Init()
        {
            int i;

            for (i = 0; i < MAX_LEDGES; i++)
            {
                initial_positions[i].X = 0;
                initial_positions[i].Y = 0;
                ledge_rotation[i] = 0.0f;
                ledges[i, 1].active = false;
                ledges[i, 1].number_of_corners = 2; //starts with two
            }

            for (i = 0; i < MAX_BALLS; i++)
            {
                ball_collision[i] = -1;
                balls[i].active = false;
            }
        }
        public int Update()
        {
            int i, j;


            // Each call advances the clock by 30; Update_Object divides elapsed time by 100, so a
            // ball stepped every frame moves with time = 0.3.
            timer += 30;
            for (i = 0; i < MAX_BALLS; i++)
            {
                if (balls[i].active)
                {
                    // Damping and clamping act on the stored per-time-unit velocity, before
                    // Update_Object turns it into this frame's displacement.
                    balls[i].vx *= DAMPING;
                    if (balls[i].vx > maxV) { balls[i].vx = maxV; }
                    if (balls[i].vx < -maxV) { balls[i].vx = -maxV; }
                    if (balls[i].vy > maxV) { balls[i].vy = maxV; }
                    if (balls[i].vy < -maxV) { balls[i].vy = -maxV; }
                    balls[i] = Update_Object(balls[i], balls[i].type);

                    // RADIUS_SCALER is 0, so the radius is RADIUS plus |vy| of this frame's
                    // displacement, e.g. vy 1.2 gives r = 7.2.
                    balls[i].r = RADIUS + (Math.Abs(balls[i].vy) + Math.Abs(balls[i].vx) * RADIUS_SCALER);
                }
            }

            for (i = 0; i < MAX_BALLS; i++)
            {
                for (j = 0; j < MAX_LEDGES; j++)
                {
                    float min;
                    // Hidden balls still move but skip all ledge tests, so they pass through
                    // ledges and never set ball_collision.
                    if (!balls[i].hidden)
                    {
                        if (ledges[j, 1].active && balls[i].active)
                        {
                            // Segments 1..number_of_corners are tested; for ledges from
                            // Create_Edge or Create_Ledge, corners 1 and 2 hold the same segment
                            // in opposite directions.
                            for (int k = 1; k < ledges[j, 1].number_of_corners + 1; k++)//number of corners
                            {
                                // vv becomes the vector from the segment's nearest point to the
                                // ball's tentative position p1; Update_Vector then gives its
                                // length and unit direction away from the segment.
                                vv = Find_Intersection(balls[i], ledges[j, k]);
                                vv = Update_Vector(vv, false);
                                // Overlap depth: with r = 6 and distance 4, min is 2 and the ball
                                // is pushed 2 units out along the unit direction; an exact touch
                                // (min 0) also counts as a hit.
                                min = balls[i].r - vv.len;
                                if (min >= 0)
                                {
                                    balls[i].p1.X += vv.dx * min;
                                    balls[i].p1.Y += vv.dy * min;
                                    // The bounce frame comes from the contact direction, not the
                                    // ledge's stored direction, so segment ends act like round
                                    // corners: dx,dy is the tangent and lx,ly the outward normal.
                                    vbounce.dx = vv.lx;
                                    vbounce.dy = vv.ly;
                                    vbounce.lx = vv.dx;
                                    vbounce.ly = vv.dy;
                                    vbounce.b = 1;
                                    vbounce.f = 1;
                                    // Worked on a flat ledge below a ball with displacement (2,4):
                                    // the tangent part (2,0) is kept, the normal part is turned to
                                    // (0,-4), giving (2,-4).
                                    vb = Bouncy(balls[i], vbounce);
                                    // With boost 0 the rebound keeps half of each component, so
                                    // (2,-4) becomes (1,-2); a boost of 0.5 keeps full strength.
                                    float balls_dampen_x = 0.5f + ledges[j, 1].boost;
                                    float balls_dampen_y = 0.5f + ledges[j, 1].boost;
                                    balls[i].vx = vb.vx * balls_dampen_x;
                                    balls[i].vy = vb.vy * balls_dampen_y;

                                    // Several hits in one Update leave only the highest ledge
                                    // index that touched.
                                    ball_collision[i] = j;
                                }
                            }


                        }
                    }
                }

                if (balls[i].active)
                {
                    // The possibly pushed-out p1 becomes the committed position read by
                    // Get_Ball_Position.
                    balls[i].p0 = balls[i].p1;

                    // Undoes the time scaling from Update_Object: a velocity of 5 scaled to 1.5 by
                    // time 0.3 returns to 5, and a rebound of (1,-2) becomes about (3.3,-6.7).
                    balls[i].vx /= balls[i].timeFrame;
                    balls[i].vy /= balls[i].timeFrame;
                }
            }

            return (error);
        }

        /// <summary>
        /// Fills the first inactive slot and returns its index, or -1 when all MAX_LEDGES are
        /// active; the flag stops later free slots being claimed while the loop runs on.
        /// initial_positions is left as it was, so a later Set_Ledge_Position moves by the
        /// difference from that slot's stored value.
        /// </summary>
        public int Create_Edge(float x1, float y1, float x2, float y2)
        {
            int i;
            bool blank_found = false;
            int blank = -1;

            for (i = 0; i < MAX_LEDGES; i++)
            {
                if (!ledges[i, 1].active && !blank_found)
                {
                    blank_found = true;
                    blank = i;
                    ledges[i, 1].active = true;
                    ledges[i, 1].p0.X = x1;
                    ledges[i, 1].p0.Y = y1;
                    ledges[i, 1].p1.X = x2;
                    ledges[i, 1].p1.Y = y2;
                    ledges[i, 1].b = 1;
                    ledges[i, 1].f = 1;

                    // Corner 2 is corner 1 reversed, so its direction and normals point the other
                    // way.
                    ledges[i, 2].p0.X = x2;
                    ledges[i, 2].p0.Y = y2;
                    ledges[i, 2].p1.X = x1;
                    ledges[i, 2].p1.Y = y1;
                    ledges[i, 2].b = 1;
                    ledges[i, 2].f = 1;

                    // frompoints true derives vx,vy, length, direction and normals from the
                    // points, which Find_Intersection and Bouncy need.
                    ledges[i, 1] = Update_Vector(ledges[i, 1], true);
                    ledges[i, 2] = Update_Vector(ledges[i, 2], true);


                }
            }


            return (blank);
        }
        /// <summary>
        /// Claims the first inactive slot and returns its index, or -1 when all MAX_BALLS are
        /// active; dx,dy are per-time-unit velocity, not per-frame displacement.
        /// </summary>
        public int Create_Ball(int x, int y, float dx, float dy, int type)
        {
            //dx and dy set vx and vy
            int i;
            bool blank_found = false;
            int blank = -1;

            for (i = 0; i < MAX_BALLS; i++)
            {
                if (!balls[i].active && !blank_found)
                {
                    blank_found = true;
                    blank = i;
                    balls[i].active = true;
                    balls[i].p0.X = x;
                    balls[i].p0.Y = y;
                    balls[i].p1.X = x;
                    balls[i].p1.Y = y;
                    balls[i].vx = dx;
                    balls[i].vy = dy;
                    balls[i].r = RADIUS;
                    balls[i].b = 1;
                    balls[i].f = 1;
                    balls[i].type = type;
                    // A reused slot starts visible and with its clock at now, so the first step
                    // is one frame long.
                    balls[i].hidden = false;
                    balls[i].lastTime = timer;
                    balls[i] = Update_Vector(balls[i], false);

                    ball_collision[i] = -1;
                }
            }

            return (blank);
        }
        public void Kill_Ball(int which)
        {
            // Create_Ball resets the slot's clock and hidden flag when it is reused.
            balls[which].active = false;
            ball_collision[which] = -1;
        }
        /// <summary>
        /// Only column 1's flag is cleared, which is the one every check reads; the segment data
        /// stays until the slot is reused.
        /// </summary>
        public void Kill_Ledge(int which)
        {
            ledges[which, 1].active = false;
        }

        /// <summary>
        /// p0 holds the position committed at the end of the last Update, after any push-out.
        /// </summary>
        public void Get_Ball_Position(int num, ref float x, ref float y)
        {
            x = balls[num].p0.X;
            y = balls[num].p0.Y;
        }
        public void Get_Ball_Velocity(int ball, ref float x, ref float y)
        {
            x = balls[ball].vx;
            y = balls[ball].vy;
        }
        public void Set_Ball_Velocity(int ball, float x, float y)
        {
            balls[ball].vx = x;
            balls[ball].vy = y;
        }
        /// <summary>
        /// Boost is added to the 0.5 rebound factor in Update, so 0.5 gives a full-strength bounce
        /// and larger values add energy.
        /// </summary>
        public void Set_Ledge_Bounce(int ledge, float boost)
        {
            ledges[ledge, 1].boost = boost;
        }

        /// <summary>
        /// With frompoints the velocity comes from the points, otherwise p1 comes from p0 plus
        /// velocity. Length is floored at 0.001 so division stays finite and a zero vector gets
        /// direction (0,0). For direction (1,0), l is (0,-1) and r is (0,1).
        /// </summary>
        public VEC Update_Vector(VEC v, bool frompoints)
        {
            if (frompoints)
            {
                v.vx = v.p1.X - v.p0.X;
                v.vy = v.p1.Y - v.p0.Y;
            }
            else
            {
                v.p1.X = v.p0.X + v.vx;
                v.p1.Y = v.p0.Y + v.vy;
            }
            v.len = (float)Math.Sqrt(v.vx * v.vx + v.vy * v.vy);
            if (v.len <= 0) { v.len = 0.001f; }
            if (v.len > 0)
            {
                v.dx = v.vx / v.len;
                v.dy = v.vy / v.len;
            }
            else
            {
                v.dx = v.dy = 0;
            }
            v.rx = -v.dy;
            v.ry = v.dx;
            v.lx = v.dy;
            v.ly = -v.dx;

            return (v);
        }

        /// <summary>
        /// Returns, in vx,vy only, the vector from segment v2's point nearest v1.p1 to v1.p1. A
        /// negative projection means p1 lies before the start and a positive one from the end means
        /// past the end; otherwise only the perpendicular part along lx,ly remains. Example:
        /// segment (90,50)-(110,50) and p1 (100,46) give (0,-4).
        /// </summary>
        public VEC Find_Intersection(VEC v1, VEC v2)
        {
            float projection;

            v3.vx = v1.p1.X - v2.p0.X;
            v3.vy = v1.p1.Y - v2.p0.Y;
            projection = v3.vx * v2.dx + v3.vy * v2.dy;
            if (projection < 0)
            {
                v = v3;
            }
            else
            {
                v4.vx = v1.p1.X - v2.p1.X;
                v4.vy = v1.p1.Y - v2.p1.Y;
                projection = v4.vx * v2.dx + v4.vy * v2.dy;
                if (projection > 0)
                {
                    v = v4;
                }
                else
                {
                    v = Project_Vector(v3, v2.lx, v2.ly);
                }
            }
            return (v);
        }

        /// <summary>
        /// Splits v1's velocity along v2's direction and along v2's lx,ly, then puts the second
        /// part's length back along +lx,ly, so the normal part points along lx,ly whatever its
        /// sign. Each part is scaled by both vectors' f or b factors, all 1 here.
        /// </summary>
        public VEC Bouncy(VEC v1, VEC v2)
        {//v2 is the ledge
            proj1 = Project_Vector(v1, v2.dx, v2.dy);
            proj2 = Project_Vector(v1, v2.lx, v2.ly);
            proj2.len = (float)Math.Sqrt(proj2.vx * proj2.vx + proj2.vy * proj2.vy);
            proj2.vx = v2.lx * proj2.len;
            proj2.vy = v2.ly * proj2.len;
            projection.vx = v1.f * v2.f * proj1.vx + v1.b * v2.b * proj2.vx;
            projection.vy = v1.f * v2.f * proj1.vy + v1.b * v2.b * proj2.vy;
            return (projection);
        }



        /// <summary>
        /// Multiplies the stored velocity by elapsed time to get this frame's displacement, adds
        /// gravity for type g and sets p1 = p0 + displacement. Example: time 0.3, vy 2, gravity
        /// 0.15 give vy = 0.6 + 0.045 = 0.645. Unlike Update_Vector, lx,ly and rx,ry here come from
        /// the unnormalised displacement, and dx,dy keep old values when it is zero.
        /// </summary>
        public VEC Update_Object(VEC v, int g)
        {

            v.thisTime = timer;
            v.time = (v.thisTime - v.lastTime) / 100; //new way of updating physics.
            v.vx *= v.time;
            v.vy *= v.time;
            v.vy += v.time * gravities[g];
            v.p1.X = v.p0.X + v.vx;
            v.p1.Y = v.p0.Y + v.vy;
            v.len = (float)Math.Sqrt(v.vx * v.vx + v.vy * v.vy);
            if (v.len > 0)
            {
                v.dx = v.vx / v.len;
                v.dy = v.vy / v.len;
            }

            v.rx = -v.vy;
            v.ry = v.vx;
            v.lx = v.vy;
            v.ly = -v.vx;
            v.lastTime = v.thisTime;
            v.timeFrame = v.time;


            return (v);
        }

        /// <summary>
        /// Projects v1's (vx,vy) onto (dx,dy), which callers pass as a unit vector; only vx,vy of
        /// the returned copy are set.
        /// </summary>
        public VEC Project_Vector(VEC v1, float dx, float dy)
        {
            float projection;
            projection = v1.vx * dx + v1.vy * dy;
            proj.vx = projection * dx;
            proj.vy = projection * dy;
            return (proj);
        }



        /// <summary>
        /// Returns the squared distance unless root is set: (0,0) to (3,4) gives 25, or 5.
        /// </summary>
        public float Bounce_Get_Distance(float x1, float y1, float x2, float y2, bool root)
        {
            double d;

            d = (x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2);
            if (root)
            {
                d = Math.Sqrt(d);
            }

            return ((float)d);
        }

        public void Reverse_Ball(int num)
        {
            balls[num].vx = balls[num].vx * -1;
            balls[num].vy = balls[num].vy * -1;
        }
        /// <summary>
        /// Ball 0's current radius as a multiple of RADIUS, e.g. 7.2 / 6 = 1.2.
        /// </summary>
        public float Report()
        {
            float s;

            s = balls[0].r / RADIUS;
            return (s);


        }

        /// <summary>
        /// Reactivates and places a slot directly, even an active one, with zero horizontal
        /// velocity; unlike Create_Ball it leaves type and hidden as they were.
        /// </summary>
        public void Reset(int which_ball, int x, int y, int dy)
        {
            balls[which_ball].active = true;
            balls[which_ball].p0.X = x;
            balls[which_ball].p0.Y = y;
            balls[which_ball].p1.X = x;
            balls[which_ball].p1.Y = y;
            balls[which_ball].vx = 0;
            balls[which_ball].vy = dy;
            balls[which_ball].r = RADIUS;
            balls[which_ball].b = 1;
            balls[which_ball].f = 1;
            balls[which_ball].lastTime = timer;
            balls[which_ball] = Update_Vector(balls[which_ball], false);
            ball_collision[which_ball] = -1;
        }

        public void Set_Ball_ID(int which_ball, int id, int level_object)
        {
            balls[which_ball].type = id;
            balls[which_ball].level_object = level_object;
        }
        public void Set_Ledge_ID(int which_ledge, int id, int level_object)
        {
            ledges[which_ledge, 1].type = id;
            ledges[which_ledge, 1].level_object = level_object;
        }
        public void Set_Ball_Hidden(int which_ball, bool hidden)
        {
            balls[which_ball].hidden = hidden;
        }

        /// <summary>
        /// Claims a free slot like Create_Edge and builds a 20-unit horizontal ledge centred on
        /// (x,y), e.g. x 100, y 50 gives (90,50) to (110,50). Corners 3 and 4 are filled too, but
        /// Set_Ledge_Position moves only corners 1 and 2, and only those get Update_Vector.
        /// </summary>
        public int Create_Ledge(int x, int y, int type)
        {
            int i;
            bool blank_found = false;
            int blank = -1;

            for (i = 0; i < MAX_LEDGES; i++)
            {
                if (!ledges[i, 1].active && !blank_found)
                {
                    blank_found = true;
                    blank = i;
                    ledges[i, 1].type = type;
                    ledges[i, 1].active = true;

                    ledges[i, 1].p0.X = -10;
                    ledges[i, 1].p0.Y = 0;
                    ledges[i, 1].p1.X = 10;
                    ledges[i, 1].p1.Y = 0;
                    ledges[i, 1].b = 1;
                    ledges[i, 1].f = 1;
                    ledges[i, 2].p0.X = 10;
                    ledges[i, 2].p0.Y = 0;
                    ledges[i, 2].p1.X = -10;
                    ledges[i, 2].p1.Y = 0;
                    ledges[i, 2].b = 1;
                    ledges[i, 2].f = 1;
                    ledges[i, 3].p0.X = 10;
                    ledges[i, 3].p0.Y = 1;
                    ledges[i, 3].p1.X = -10;
                    ledges[i, 3].p1.Y = 1;
                    ledges[i, 3].b = 1;
                    ledges[i, 3].f = 1;
                    ledges[i, 4].p0.X = -10;
                    ledges[i, 4].p0.Y = 1;
                    ledges[i, 4].p1.X = -10;
                    ledges[i, 4].p1.Y = -1;
                    ledges[i, 4].b = 1;
                    ledges[i, 4].f = 1;

                    // Must run before the Update_Vector calls so the direction is computed from
                    // the moved points. The segments above sit at the origin, whatever position a
                    // reused slot held before.
                    initial_positions[i].X = 0;
                    initial_positions[i].Y = 0;
                    Set_Ledge_Position(i, x, y);

                    ledges[i, 1] = Update_Vector(ledges[i, 1], true);
                    ledges[i, 2] = Update_Vector(ledges[i, 2], true);


                }
            }


            return (blank);
        }

        /// <summary>
        /// Rotates (x,y) about the origin point by angle in radians: (1,0) about (0,0) by π/2 gives
        /// about (0,1).
        /// </summary>
        public void Rotate_Point(ref float x, ref float y, float origin_x, float origin_y, float angle)
        {
            float new_x = FMath.Cos(angle) * (x - origin_x) - FMath.Sin(angle) * (y - origin_y);
            float new_y = FMath.Cos(angle) * (y - origin_y) + FMath.Sin(angle) * (x - origin_x);
            x = new_x + origin_x;
            y = new_y + origin_y;
        }
        public float Get_Ledge_Rotation(int ledge)
        {
            return (ledge_rotation[ledge]);
        }
        /// <summary>
        /// Returns the stored offset, not a segment point.
        /// </summary>
        public float Get_Ledge_Position_X(int ledge)
        {
            return (initial_positions[ledge].X);
        }
        public float Get_Ledge_Position_Y(int ledge)
        {
            return (initial_positions[ledge].Y);
        }

        /// <summary>
        /// Start point of a corner segment; corner 1 of a Create_Ledge ledge at (100,50) gives
        /// (90,50).
        /// </summary>
        public float Get_Ledge_Corner_X(int ledge, int corner)
        {
            return (ledges[ledge, corner].p0.X);
        }
        public float Get_Ledge_Corner_Y(int ledge, int corner)
        {
            return (ledges[ledge, corner].p0.Y);
        }



        public float Get_Debug()
        {
            return (this.ret);
        }
        /// <summary>
        /// Translates corners 1 and 2 by the change in offset, e.g. from (100,50) to (120,40) by
        /// (20,-10). Translation leaves direction, length and normals unchanged, so no
        /// Update_Vector is needed.
        /// </summary>
        public void Set_Ledge_Position(int ledge, float x, float y)
        {
            float old_x, old_y;

            int j;

            old_x = initial_positions[ledge].X;
            old_y = initial_positions[ledge].Y;

            initial_positions[ledge].X = x;
            initial_positions[ledge].Y = y;
            old_x = x - old_x;
            old_y = y - old_y;

            for (j = 1; j <= 2; j++)
            {
                ledges[ledge, j].p0.X += old_x;
                ledges[ledge, j].p1.X += old_x;
                ledges[ledge, j].p0.Y += old_y;
                ledges[ledge, j].p1.Y += old_y;
            }

        }

        /// <summary>
        /// Only p0 changes; the next Update_Object rebuilds p1 from it with the current velocity.
        /// </summary>
        public void Set_Ball(int ball, float x, float y)
        {
            balls[ball].p0.X = x;
            balls[ball].p0.Y = y;



        }


        /// <summary>
        /// Stores the angle only; no segment is rotated, so collisions are unaffected.
        /// </summary>
        public void Set_Ledge_Rotation(int ledge, float angle)
        {
            ledge_rotation[ledge] = angle;

        }

        /// <summary>
        /// Read-and-clear: returns the ledge hit since the previous call, or -1, so a second call
        /// in the same frame returns -1.
        /// </summary>
        public int Has_Ball_Collided(int which_ball)
        {
            int ledge;
            ledge = ball_collision[which_ball];
            ball_collision[which_ball] = -1;
            return (ledge);
        }

        /// <summary>
        /// Velocity scaled by SPRITE_LOOK_AHEAD, e.g. vx 5 gives 1.5.
        /// </summary>
        public float Get_Ball_Velocity2_X(int ball)
        {
            return (balls[ball].vx * SPRITE_LOOK_AHEAD);
        }

        public float Get_Ball_Velocity2_Y(int ball)
        {
            return (balls[ball].vy * SPRITE_LOOK_AHEAD);
        }
    }
}
