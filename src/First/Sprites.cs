/*
 * Draws a fixed pool of ten textured quads through one shared vertex buffer, with sprite positions
 * given in a 1196x720 design space and scaled to the real screen. Init loads the shader and three
 * textures, builds the buffer, adds the loading-screen sprites and draws one frame through Blit.
 * Each Update walks the pool in slot order and, for every active sprite, advances its frame
 * animation, moves and fades particle sprites, then rewrites the shared position,
 * texture-coordinate and colour arrays and draws the quad. It then measures the frame time to work
 * out time_scale and fps. Add, Add_Particle and Kill hand out and free slots by index, and the
 * public setters and getters change a slot's fields by that same index.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace First
{
    public class Sprites
    {
        // resolution independence
        public const float DESIRED_WIDTH = 1196;
        /// <summary>
        /// Positions passed to Add, Move and the other setters are in this design space; x_scaler
        /// and y_scaler turn them into screen pixels.
        /// </summary>
        public const float DESIRED_HEIGHT = 720;

        // types
        public const int TYPE_NORMAL = 0;
        /// <summary>
        /// Any type above TYPE_NORMAL gets motion, gravity and fading in Update.
        /// </summary>
        public const int TYPE_PARTICLE = 1;
        public const int TYPE_FADEIN = 2;
        public const int TYPE_FADEOUT = 3;

        /// <summary>
        /// Size of the sprite pool; Add returns -1 when all slots are active.
        /// </summary>
        private const int MAX_SPRITES = 10;
        private const int index_size = 4;

        /// <summary>
        /// Four corners of x, y, z, shared by every sprite and refilled before each draw.
        /// </summary>
        private static float[] vertices = new float[4 * 3];
        /// <summary>
        /// Texture coordinates per corner, in the same order as the corners: (0,0), (0,1), (1,0),
        /// (1,1).
        /// </summary>
        private static float[] texcoords = { 0.0f, 0.0f, 0.0f, 1.0f, 1.0f, 0.0f, 1.0f, 1.0f };
        /// <summary>
        /// RGBA for each of the four corners; Update writes the sprite's colour into all four.
        /// </summary>
        private static float[] colours = {
            1.0f, 1.0f, 1.0f, 1.0f,
            1.0f, 1.0f, 1.0f, 1.0f,
            1.0f, 1.0f, 1.0f, 1.0f,
            1.0f, 1.0f, 1.0f, 1.0f };

        private static ushort[] indices = { 0, 1, 2, 3 };

        /// <summary>
        /// The sprite pool; a slot is in use while active is true, and callers hold slot indices as
        /// handles.
        /// </summary>
        private Sprite[] sprites = new Sprite[MAX_SPRITES];
        private static System.Random random = new Random();

        // sprite indexes
        public const int SPRITE_TEST = 0;
        public const int SPRITE_LOADING = 1;
        public const int SPRITE_LOADING_TEXT = 2;
        public const int SPRITE_TOTAL = 3;

        public Matrix4 trans_matrix;

        // anim types
        public const int ANIM_NONE = 0;
        /// <summary>
        /// Animation modes applied to a sprite's frame in Update; any mode other than ANIM_NONE
        /// also turns on sprite-sheet texture coordinates.
        /// </summary>
        public const int ANIM_INCREASE = 1;
        public const int ANIM_DECREASE = 2;
        public const int ANIM_YOYO = 3;
        public const int ANIM_INCREASE_AND_DIE = 4;
        public const int ANIM_DECREASE_AND_DIE = 5;
        public const int ANIM_INCREASE_AND_STOP = 6;
        public const int ANIM_DECREASE_AND_STOP = 7;
        public const int ANIM_DIE = 8;
        public const int ANIM_INCREASE_AND_FREEZE = 9;

        ShaderProgram shader_program;
        VertexBuffer vertex_buffer;
        GraphicsContext graphics;
        public int warning;
        public Sce.PlayStation.Core.Imaging.ImageRect rect_screen;

        
        public float x_scaler, y_scaler;        // user for resolution independence
        
        Texture2D[] textures = new Texture2D[SPRITE_TOTAL];
        /// <summary>
        /// Per-texture sheet data indexed by the SPRITE_ constants; for example SPRITE_LOADING is a
        /// 256x512 sheet of 64x64 frames, giving 4 per row, 8 rows and anim_max 32.
        /// </summary>
        Sprite_Info[] sprite_info = new Sprite_Info[SPRITE_TOTAL]
        {
            new Sprite_Info(SPRITE_TEST, 128, 128, 128, 128, ANIM_INCREASE, 0, 0, 32),
            new Sprite_Info(SPRITE_LOADING, 256, 512, 64, 64, ANIM_INCREASE, 1, 32, 32),
            new Sprite_Info(SPRITE_LOADING_TEXT, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32),
        };

        // fade up/down stuff
        bool fade_up;
        bool fade_down;
        /// <summary>
        /// While a fade flag is set, this value caps every sprite's alpha at draw time.
        /// </summary>
        float fade_up_amount = 1;

        // time scaling
        public float time_scale = 1.0f;
        /// <summary>
        /// Milliseconds in one frame at 60 fps, the base for time_scale.
        /// </summary>
        public float duration_of_one_frame = (1000.0f / 60.0f);
        public float fps = 60;

        private System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
        public long last_frame_time;
        public float last_fps1 = 60;
        public float last_fps2 = 60;

        /// <summary>
        /// Slot hints that Add checks before scanning: maybe_free is the slot after the last one
        /// handed out and maybe_dead is the last slot Kill freed.
        /// </summary>
        int maybe_free = 0;
        int maybe_dead = 0;

        /// <summary>
        /// Describes one texture: width and height are the sheet's size, draw_width and draw_height
        /// the size of one frame, and the anim fields are the defaults Add gives new sprites.
        /// </summary>
        private struct Sprite_Info
        {
            public int graphic;
            public int width, height;
            public int draw_width, draw_height;
            public int anim_type;
            public float anim_amount;
            public float anim_max;
            public int bit_depth;

            public Sprite_Info(int _graphic, int _width, int _height, int _draw_width, int _draw_height,
                int _anim_type, float _anim_amount, float _anim_max, int _bit_depth)
            {
                graphic = _graphic;
                width = _width;
                height = _height;
                draw_width = _draw_width;
                draw_height = _draw_height;
                anim_type = _anim_type;
                anim_amount = _anim_amount;
                anim_max = _anim_max;
                bit_depth = _bit_depth;
            }
        }

        /// <summary>
        /// State of one pooled sprite, copied by value, so fields must always be changed through
        /// sprites[index].
        /// </summary>
        struct Sprite
        {
            public bool active;
            public float x, y, z;
            public float rotation;
            public int graphic;

            public float width, height;
            public float scale;
            public float scale_x, scale_y;
            public int type;

            // particle stuff
            public float dx, dy;
            public float last_x, last_y, last_scale, last_rotation;
            public int lifespan;

            // anim stuff
            public float frame;
            public int anim_type;
            public float anim_amount;
            public float anim_max;
            public int anim_min;

            // coloring
            public int red;
            public bool red_on;
            public uint col;
            public float r, g, b, a;
            public Matrix4 trans_matrix;
        }

        /// <summary>
        /// Draws one complete frame: it handles system events, clears to black, draws every active
        /// sprite and presents the result.
        /// </summary>
        public void Blit()
        {
            SystemEvents.CheckEvents();

            graphics.SetClearColor(0, 0, 0, 255);
            graphics.Clear();

            Update(); // draw the sprite

            graphics.SwapBuffers();
        }

        /// <summary>
        /// Sets up graphics state and shows the loading screen; it must run before Update, Add or
        /// Blit, because they rely on the shader, textures, vertex buffer and rect_screen set here.
        /// </summary>
        public void Init(GraphicsContext in_graphics)
        {
            timer.Start();

            for (int a = 0; a < MAX_SPRITES; a++)
                sprites[a].active = false;

            graphics = in_graphics;

            // The shader's world matrix uniform is bound to index 0, which Update fills with each
            // sprite's trans_matrix.
            shader_program = new ShaderProgram("/Application/shaders/Sprite.cgx");
            shader_program.SetUniformBinding(0, "u_WorldMatrix");

            rect_screen = graphics.Screen.Rectangle;
            // For example, a 960x544 screen gives x_scaler = 960 / 1196 ≈ 0.803 and y_scaler = 544
            // / 720 ≈ 0.756.
            x_scaler = (float)rect_screen.Width / DESIRED_WIDTH;
            y_scaler = (float)rect_screen.Height / DESIRED_HEIGHT;

            textures[SPRITE_TEST] = new Texture2D("/Application/resources/station001_closeup_complete.png", false);
            textures[SPRITE_LOADING] = new Texture2D("/Application/resources/loading.png", false);
            textures[SPRITE_LOADING_TEXT] = new Texture2D("/Application/resources/loading_text.png", false);

            // Four vertices and four indices with three streams: position Float3 as stream 0,
            // texture coordinate Float2 as stream 1 and colour Float4 as stream 2, matching the
            // indices passed to SetVertices.
            vertex_buffer = new VertexBuffer(
                index_size,
                index_size,
                new VertexFormat[]
			{
				VertexFormat.Float3,
				VertexFormat.Float2,
				VertexFormat.Float4
			});

            vertex_buffer.SetVertices(1, texcoords);
            vertex_buffer.SetVertices(2, colours);
            vertex_buffer.SetVertices(0, vertices);
            vertex_buffer.SetIndices(indices);
            graphics.SetVertexBuffer(0, vertex_buffer);

            Console.WriteLine("Loading system using sprites.cs has completed");

            // Graphic 1 is SPRITE_LOADING, placed at x = 598, half the design width, and drawn at
            // double size (128x128); these three Adds fill slots 0, 1 and 2 on an empty pool.
            Scale(Add(1, 598, 500, 0), 2, 2);
            Add(SPRITE_TEST, 598, 500, 0);
            Add(SPRITE_LOADING_TEXT, 598, 250, 0);

            Blit();
        }

        /// <summary>
        /// Draws the active sprites in slot order, so later slots are drawn over earlier ones with
        /// alpha blending, then updates the frame timing.
        /// </summary>
        public void Update()
        {
            // Standard alpha blending: each sprite is mixed over what is already drawn by its
            // alpha.
            graphics.SetShaderProgram(shader_program);
            graphics.Enable(EnableMode.Blend);
            graphics.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);
            graphics.SetBlendFuncAlpha(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);

            for (int a = 0; a < MAX_SPRITES; a++)
            {
                if (sprites[a].active == false)
                    continue;

                // update the anims
                if (Game.pause_mode == PAUSE_MODE.UNPAUSED)
                {
                    // Frames only advance while the game is unpaused, but the movement and fades
                    // below still run during a pause.
                    switch (sprites[a].anim_type)
                    {
                        // Wraps around; with amount 1 and max 32, frame 31 becomes 32 and then 0.
                        case ANIM_INCREASE:
                            sprites[a].frame += sprites[a].anim_amount;
                            if (sprites[a].frame >= sprites[a].anim_max)
                                sprites[a].frame -= sprites[a].anim_max;
                            break;

                        // Wraps to the top; with amount 1 and max 32, frame 0 becomes -1 and then
                        // 31.
                        case ANIM_DECREASE:
                            sprites[a].frame -= sprites[a].anim_amount;
                            if (sprites[a].frame < 0)
                                sprites[a].frame = sprites[a].anim_max - sprites[a].anim_amount;
                            break;

                        // Holds the last frame and frees the slot through Kill, which also makes
                        // that slot the next reuse hint.
                        case ANIM_INCREASE_AND_DIE:
                            sprites[a].frame += sprites[a].anim_amount;
                            if (sprites[a].frame >= sprites[a].anim_max)
                            {
                                sprites[a].frame = sprites[a].anim_max - 1;
                                Kill(a);
                                break;
                            }
                            break;

                        case ANIM_DIE:
                            Kill(a);
                            break;

                        case ANIM_DECREASE_AND_DIE:
                            sprites[a].frame -= sprites[a].anim_amount;
                            if (sprites[a].frame <= 0)
                            {
                                sprites[a].frame = 0;
                                Kill(a);
                                break;
                            }
                            break;

                        // Holds the last frame and switches to ANIM_NONE, so the sprite stays on
                        // screen but stops animating.
                        case ANIM_INCREASE_AND_STOP:
                            sprites[a].frame += sprites[a].anim_amount;
                            if (sprites[a].frame >= sprites[a].anim_max)
                            {
                                sprites[a].frame = sprites[a].anim_max - 1;
                                sprites[a].anim_amount = 0;
                                sprites[a].anim_type = ANIM_NONE;
                                break;
                            }
                            break;

                        default:
                            break;
                    }
                }

                // do animation uv stuff (if required)
                if (sprites[a].anim_type != 0)
                {
                    // Sheet frames are read left to right and then top to bottom; frame 5 on a
                    // 4-per-row sheet is column 1, row 1.
                    int frames_per_row = sprite_info[sprites[a].graphic].width / sprite_info[sprites[a].graphic].draw_width;
                    float temp_frames_per_column = sprite_info[sprites[a].graphic].height / sprite_info[sprites[a].graphic].draw_height;

                    // For SPRITE_LOADING frame 5, u runs from 1/4 to 2/4 and v from 1/8 to 2/8.
                    int col = (int)sprites[a].frame % frames_per_row;
                    int row = (int)sprites[a].frame / frames_per_row;

                    texcoords[0] = (float)col / (float)frames_per_row;
                    texcoords[1] = (float)row / (float)temp_frames_per_column;

                    texcoords[2] = (float)col / (float)frames_per_row;
                    texcoords[3] = ((float)row + 1) / (float)temp_frames_per_column;

                    texcoords[4] = ((float)col + 1) / (float)frames_per_row;
                    texcoords[5] = (float)row / (float)temp_frames_per_column;

                    texcoords[6] = ((float)col + 1) / (float)frames_per_row;
                    texcoords[7] = ((float)row + 1) / (float)temp_frames_per_column;

                    vertex_buffer.SetVertices(1, texcoords);
                }
                else
                {
                    // Non-animated sprites use the whole texture.
                    texcoords[0] = 0.0f;
                    texcoords[1] = 0.0f;

                    texcoords[2] = 0.0f;
                    texcoords[3] = 1.0f;

                    texcoords[4] = 1.0f;
                    texcoords[5] = 0.0f;

                    texcoords[6] = 1.0f;
                    texcoords[7] = 1.0f;

                    vertex_buffer.SetVertices(1, texcoords);
                }

                // now move
                if (sprites[a].type > TYPE_NORMAL)
                {
                    // Particles move by dx and dy each Update call, and 0.04 is added to dy every
                    // call as gravity.
                    sprites[a].x += sprites[a].dx;
                    sprites[a].y += sprites[a].dy;
                    sprites[a].dy += 0.04f;

                    // Particles that fall below the bottom of the design space by more than their
                    // scaled height are freed.
                    if (sprites[a].y > DESIRED_HEIGHT + (sprites[a].scale) * sprites[a].height)
                        sprites[a].active = false;

                    if (sprites[a].type == TYPE_FADEIN)
                    {
                        // Alpha rises about 1/60 per call, so a fade-in takes roughly 60 frames
                        // before the sprite turns into a plain particle.
                        sprites[a].a += 0.0166666f * 1.0f;
                        if (sprites[a].a >= 1.0f)
                        {
                            sprites[a].type = TYPE_PARTICLE;
                            sprites[a].a = 1.0f;
                        }
                    }

                    if (sprites[a].type == TYPE_FADEOUT)
                    {
                        sprites[a].a -= 0.0166666f * 1.0f;
                        if (sprites[a].a <= 0.0f)
                        {
                            sprites[a].active = false;
                            sprites[a].a = 0.0f;
                        }
                    }

                    // A lifespan of -1, which Add sets, never counts down; a positive one counts
                    // down each call and starts a fade-out when it reaches 0.
                    if (sprites[a].lifespan > 0)
                    {
                        sprites[a].lifespan--;
                        if (sprites[a].lifespan == 0)
                            sprites[a].type = TYPE_FADEOUT;
                    }
                }

                // Each sprite's matrix goes into uniform 0 before its draw, because all sprites
                // share one shader and one buffer.
                shader_program.SetUniformValue(0, ref sprites[a].trans_matrix);
                graphics.SetTexture(0, textures[sprites[a].graphic]);

                // After Fade_Up sets the cap to 0, every sprite is drawn with alpha 0 until
                // Clear_Fade or Fade_Down sets it back to 1.
                float new_a = sprites[a].a;
                if (fade_up || fade_down)
                    if (fade_up_amount < new_a)
                        new_a = fade_up_amount;

                // The same colour goes on all four corners, so the quad is tinted evenly.
                colours[0] = colours[4] = colours[8] = colours[12] = sprites[a].r;
                colours[1] = colours[5] = colours[9] = colours[13] = sprites[a].g;
                colours[2] = colours[6] = colours[10] = colours[14] = sprites[a].b;
                colours[3] = colours[7] = colours[11] = colours[15] = new_a;

                vertex_buffer.SetVertices(2, colours);

                // Top-left corner in screen pixels: the sprite's x and y are its centre, so half
                // of the scaled width and height is taken away.
                float tl_x = sprites[a].x * x_scaler - ((sprites[a].width * sprites[a].scale_x) * x_scaler) / 2.0f;
                float tl_y = sprites[a].y * y_scaler - ((sprites[a].height * sprites[a].scale_y) * y_scaler) / 2.0f;

                // Sprite centre in units of 128 pixels, used as the pivot for rotation.
                float final_x = ((sprites[a].x * x_scaler) / 128.0f);
                float final_y = ((sprites[a].y * y_scaler) / 128.0f);

                float tl_x2 = tl_x / 128.0f;
                float tl_y2 = tl_y / 128.0f;

                // bl_ is the corner below the top-left one, br_ the corner to its right and tr_
                // the opposite corner; this order, with the texcoords, forms the two triangles of
                // the strip.
                float bl_x = tl_x / 128.0f;
                float bl_y = tl_y / 128.0f + (sprites[a].height * sprites[a].scale_y) * y_scaler / 128.0f;

                float br_x = tl_x / 128.0f + (sprites[a].width * sprites[a].scale_x) * x_scaler / 128.0f;
                float br_y = tl_y / 128.0f;

                float tr_x = tl_x / 128.0f + (sprites[a].width * sprites[a].scale_x) * x_scaler / 128.0f;
                float tr_y = tl_y / 128.0f + (sprites[a].height * sprites[a].scale_y) * y_scaler / 128.0f;

                // Each corner is turned around the centre; the angle goes to FMath.Cos and Sin, so
                // it is in radians.
                if (sprites[a].rotation != 0.0f)
                {
                    Rotate_Point(ref tl_x2, ref tl_y2, final_x, final_y, sprites[a].rotation);
                    Rotate_Point(ref bl_x, ref bl_y, final_x, final_y, sprites[a].rotation);
                    Rotate_Point(ref br_x, ref br_y, final_x, final_y, sprites[a].rotation);
                    Rotate_Point(ref tr_x, ref tr_y, final_x, final_y, sprites[a].rotation);
                }

                // All four corners share the sprite's z.
                vertices[0] = tl_x2; vertices[1] = tl_y2; vertices[2] = sprites[a].z;
                vertices[3] = bl_x; vertices[4] = bl_y; vertices[5] = sprites[a].z;
                vertices[6] = br_x; vertices[7] = br_y; vertices[8] = sprites[a].z;
                vertices[9] = tr_x; vertices[10] = tr_y; vertices[11] = sprites[a].z;

                // draw the image
                vertex_buffer.SetVertices(0, vertices);
                graphics.SetVertexBuffer(0, vertex_buffer);
                // A four-vertex triangle strip draws the quad as two triangles.
                graphics.DrawArrays(DrawMode.TriangleStrip, 0, index_size);
            }

            // The elapsed time is measured between Update calls, so it covers all drawing done
            // since the last call.
            long c_frame_time = timer.ElapsedMilliseconds;
            // For example, 33 ms since the last frame gives time_scale ≈ 1.98 and fps ≈ 30.3; if 0
            // ms have passed, time_scale is 0 and the float division makes fps infinity.
            time_scale = ((c_frame_time - last_frame_time) / duration_of_one_frame);         // divide by 16.66666666 for 60fps
            fps = 1000.0f / (c_frame_time - last_frame_time);

            last_frame_time = c_frame_time;
        }

        // add a particle, that will auto delete itself after a certain number of frames
        public int Add_Particle(int graphic, float x, float y, float z, float speed, int anim_type, int lifespan)
        {
            // The sprite is created with scale 1, white opaque colour and the graphic's default
            // animation, then made into a particle below.
            int a = -1;

            // lame way of doing this,,,,:|
            a = Add(1, x, y, z, graphic, sprite_info[graphic].anim_type, sprite_info[graphic].anim_amount,
                sprite_info[graphic].anim_max, 0xFFFFFFFF);

            if (a != -1)
            {
                if (anim_type != ANIM_NONE)
                    sprites[a].anim_type = anim_type;

                // Random.Next(100) gives 0 to 99, so each velocity falls in -50 to 49 divided by
                // speed; with speed 10 that is -5 to 4.9 design units per frame.
                sprites[a].dx = ((random.Next(100) - 50.0f) / speed);
                sprites[a].dy = ((random.Next(100) - 50.0f) / speed);
                sprites[a].type = TYPE_FADEIN;
                // Particles start invisible and fade in, and the fade-out begins when the lifespan
                // reaches 0.
                sprites[a].a = 0;
                sprites[a].lifespan = lifespan;
            }

            return a;
        }

        // add a particle, that will auto delete itself after a certain number of frames
        public int Add_Particle(int graphic, float x, float y, float z, float dx, float dy, int anim_type, int lifespan)
        {
            int a = -1;

            // lame way of doing this,,,,:|
            a = Add(1, x, y, z, graphic, sprite_info[graphic].anim_type, sprite_info[graphic].anim_amount,
                sprite_info[graphic].anim_max, 0xFFFFFFFF);

            if (a != -1)
            {
                if (anim_type != ANIM_NONE)
                    sprites[a].anim_type = anim_type;

                // Same as the overload above, but with a set velocity instead of a random one.
                sprites[a].dx = dx;
                sprites[a].dy = dy;
                sprites[a].type = TYPE_FADEIN;
                sprites[a].a = 0;
                sprites[a].lifespan = lifespan;
            }

            return a;
        }

        // Add a new sprite
        public int Add(int graphic, float x, float y, float z)
        {
            // Shorthand for scale 1, white opaque colour and the graphic's own animation defaults
            // from sprite_info.
            return Add(1, x, y, z, graphic, sprite_info[graphic].anim_type, sprite_info[graphic].anim_amount,
                sprite_info[graphic].anim_max, 0xFFFFFFFF);
        }

        /// <summary>
        /// Create a sprite, and add it to the sprites[] array.
        /// </summary>
        public int Add(float scale, float x, float y, float z, int graphic, int anim_type, float anim_amount, float max, uint colour)
        {
            // Looks for a free slot in three steps, the maybe_free hint, then the maybe_dead hint,
            // then a scan from 0, and claims the first slot found.
            bool found_slot = false;
            int slot = -1;
            warning = 0;

            // check the maybe_free, likely to save a lot of processing
            if (sprites[maybe_free].active == false)
            {
                // On an empty pool this hint alone places each new sprite in the next slot: 0, 1,
                // 2 and so on.
                slot = maybe_free;
                sprites[slot].active = true;
                found_slot = true;
            }
            else if (sprites[maybe_dead].active == false)
            {
                slot = maybe_dead;
                sprites[slot].active = true;
                found_slot = true;
            }
            else
            {
                // A free slot found by the scan becomes the new maybe_free before the increment
                // below moves it on.
                for (int a = 0; a < MAX_SPRITES; a++)
                {
                    if (sprites[a].active == false && found_slot == false)
                    {
                        found_slot = true;
                        slot = a;
                        sprites[a].active = true;
                        maybe_free = a;     // because we found something that wasn't active, that is most likely to be the next free one
                        break;
                    }
                }
            }

            // increase the maybe_free marker
            maybe_free++;
            // The hint always moves on by one and wraps at MAX_SPRITES, even when no slot was
            // found.
            if (maybe_free >= MAX_SPRITES) maybe_free = 0;


            if (found_slot == true)
            {
                sprites[slot].active = true;
                sprites[slot].rotation = 0.0f;

                sprites[slot].last_x = 99;
                sprites[slot].last_y = 999;

                sprites[slot].x = x;
                sprites[slot].y = y;
                sprites[slot].type = TYPE_NORMAL;

                sprites[slot].width = sprite_info[graphic].draw_width;
                sprites[slot].height = sprite_info[graphic].draw_height;

                sprites[slot].col = colour;
                // The colour is unpacked as alpha in bits 24-31, blue in 16-23, green in 8-15 and
                // red in 0-7; 0x80FF0000 gives a ≈ 0.5, b = 1, r = 0 and g = 0.
                sprites[slot].a = (float)(colour >> 24) / 255;
                sprites[slot].r = ((float)(colour << 24 >> 24) / 255);
                sprites[slot].g = (float)(colour << 16 >> 24) / 255;
                sprites[slot].b = (float)(colour << 8 >> 24) / 255;

                sprites[slot].scale = scale;
                sprites[slot].scale_x = scale;
                sprites[slot].scale_y = scale;

                sprites[slot].graphic = graphic;
                sprites[slot].frame = 0;

                // Decreasing animations start at max, so their first step lands on max - amount.
                switch (anim_type)
                {
                    case ANIM_DECREASE:
                    case ANIM_DECREASE_AND_DIE:
                    case ANIM_DECREASE_AND_STOP:
                        sprites[slot].frame = max;
                        break;
                }

                sprites[slot].anim_amount = anim_amount;
                sprites[slot].anim_max = max;
                sprites[slot].anim_min = 0;
                sprites[slot].anim_type = anim_type;

                sprites[slot].z = z;
                // -1 means no lifespan countdown; Add_Particle overwrites it.
                sprites[slot].lifespan = -1;

                sprites[slot].red_on = false;

                // creating the transform matrix
                sprites[slot].trans_matrix = new Matrix4(256.0f / rect_screen.Width, 0, 0, 0,
                                           0, -256.0f / rect_screen.Height, 0, 0,
                                           0, 0, 0, 0,
                                           -1, 1, 0, 1);

                // The matrix above scales x by 256 / screen width and y by -256 / screen height,
                // with -1 and 1 as offsets, so a vertex at pixels / 128 puts pixel 0 at -1 and the
                // full width at +1, with y flipped.
                sprites[slot].last_scale = scale;
                sprites[slot].last_rotation = 0.0f;
            }
            else
            {
                // On failure warning is 1 and the returned slot is -1, which the setters that
                // check for -1 ignore.
                warning = 1;
                Console.WriteLine("WARNING WARNING WARNING unable to add sprite " + graphic.ToString());
            }

            return slot;
        }

        // kill this sprite
        public void Kill(int num)
        {
            // -1 is what Add returns on failure, so a failed handle can be passed here without
            // effect.
            if (num == -1)
                return;

            // The freed slot becomes the first candidate after maybe_free in the next Add.
            maybe_dead = num;
            sprites[num].active = false;
        }

        public void Clear()
        {
            for (int a = 0; a < MAX_SPRITES; a++)
                sprites[a].active = false;

            // With every slot free, the hints restart at 0 so new sprites fill from slot 0 again.
            maybe_free = 0;
            maybe_dead = 0;
        }

        // red tinting stuff
        public void Red(int num, int amount)
        {
            // Rejects indices outside the pool before writing the red fields.
            if (num < 0 || num >= MAX_SPRITES)
                return;

            sprites[num].red_on = true;
            sprites[num].red = amount;
        }

        // the core stuff
        public void Set_Graphic(int num, int graphic)
        {
            if (num < 0)
                return;

            sprites[num].graphic = graphic;
        }

        public int Get_Graphic(int num)
        {
            if (num >= 0)
                return sprites[num].graphic;

            return -1;
        }

        // is this sprite active?
        public bool Get_Active(int num)
        {
            if (num < 0)
                return false;

            return sprites[num].active;
        }

        public void Set_Rotation(int num, float rot)
        {
            // Ignores negative indices.
            if (num < 0 || num > MAX_SPRITES)
                return;

            sprites[num].rotation = rot;
        }

        public float Get_Rotation(int num)
        {
            if (num < 0 || num > MAX_SPRITES)
                return -1;

            return sprites[num].rotation;
        }

        public void Move(int num, float x, float y, float z)
        {
            if (num == -1)
                return;

            sprites[num].x = x;
            sprites[num].y = y;
        }

        public void Inc(int num, float x, float y)
        {
            if (num == -1)
                return;

            sprites[num].x += x;
            sprites[num].y += y;
        }

        public void Get_Position(int num, ref float x, ref float y)
        {
            if (num == -1)
                return;

            x = sprites[num].x;
            y = sprites[num].y;
        }

        public void Set_Position(int num, float x, float y)
        {
            if (num == -1)
                return;

            sprites[num].x = x;
            sprites[num].y = y;
        }

        // colour stuff
        public void Scale(int num, float x, float y)
        {
            if (num == -1)
                return;

            // scale follows the x factor only, and it is what the particle off-screen test uses.
            sprites[num].scale = x;
            sprites[num].scale_x = x;
            sprites[num].scale_y = y;
        }

        public int Colour(int num, uint colour)
        {
            if (num == -1)
                return -1;

            sprites[num].col = colour;
            // Same ABGR unpacking as Add.
            sprites[num].a = (float)(colour >> 24) / 255;
            sprites[num].r = ((float)(colour << 24 >> 24) / 255);
            sprites[num].g = (float)(colour << 16 >> 24) / 255;
            sprites[num].b = (float)(colour << 8 >> 24) / 255;

            return num;
        }

        public int Colour(int num, float r, float g, float b, float a)
        {
            if (num == -1)
                return -1;

            sprites[num].a = a;
            sprites[num].r = r;
            sprites[num].g = g;
            sprites[num].b = b;

            return num;
        }

        public int Alpha(int num, float a)
        {
            if (num == -1)
                return -1;

            sprites[num].a = a;

            return num;
        }

        public int Alpha(int num, uint a)
        {
            if (num == -1)
                return -1;

            // Takes alpha as 0 to 255; 128 gives about 0.5.
            sprites[num].a = (float)a / 255;

            return num;
        }

        /// <summary>
        /// Sets the alpha cap to 1, so while fade_down is set sprites draw with their own alpha.
        /// </summary>
        public void Fade_Down()
        {
            this.fade_up_amount = 1;
            this.fade_down = true;
        }

        /// <summary>
        /// Sets the alpha cap to 0, so all sprites draw invisible while it stays set.
        /// </summary>
        public void Fade_Up()
        {
            this.fade_up = true;
            this.fade_up_amount = 0;
            this.fade_down = false;
        }

        public void Clear_Fade()
        {
            this.fade_down = false;
            this.fade_up = false;
            this.fade_up_amount = 1;
        }

        public void Set_Anim_Type(int num, int anim_type)
        {
            if (num == -1)
                return;

            sprites[num].anim_type = anim_type;
        }

        public int Get_Anim_Type(int num, int anim_type)
        {
            if (num == -1)
                return -1;

            return sprites[num].anim_type;
        }

        public void Speed(int num, float speed)
        {
            if (num == -1)
                return;

            sprites[num].anim_amount = speed;
        }

        public void Set_Frame(int num, float frame)
        {
            if (num == -1)
                return;

            // Graphics with no animation frames in sprite_info leave the frame unchanged.
            if (sprite_info[sprites[num].graphic].anim_max == 0)
                return;

            // Out-of-range frames wrap to a whole frame; with anim_max 32, frame 35.5 becomes 3.
            if (frame >= sprites[num].anim_max)
                frame = ((int)frame) % (int)sprites[num].anim_max;

            if (frame < 0)
                frame = 0;

            sprites[num].frame = frame;
        }

        public float Get_Frame(int num)
        {
            if (num > -1)
                return sprites[num].frame;

            return -1;
        }

        public void Swap(int in1, int in2)
        {
            if (in1 < 0 || in2 < 0)
                return;

            Sprite temp;

            // Swapping whole entries changes the draw order, since Update draws slots in index
            // order, and the handles held for the two sprites now point at each other's data.
            temp = sprites[in2];
            sprites[in2] = sprites[in1];
            sprites[in1] = temp;
        }

        /// <summary>
        /// Standard 2D rotation of (x, y) about the origin by angle in radians; rotating (1, 0)
        /// about (0, 0) by π/2 gives (0, 1).
        /// </summary>
        public void Rotate_Point(ref float x, ref float y, float origin_x, float origin_y, float angle)
        {
            // rotate the point around the origin
            float temp_x = FMath.Cos(angle) * (x - origin_x) - FMath.Sin(angle) * (y - origin_y);
            float temp_y = FMath.Cos(angle) * (y - origin_y) + FMath.Sin(angle) * (x - origin_x);

            x = temp_x + origin_x;
            y = temp_y + origin_y;
        }
    }

}
