/*
 * Draws text on screen in two ways: during PLAY state, Add and Add_Letter place single glyphs into
 * a fixed pool of 500 letter slots, and Update, called once per frame, turns every active slot
 * into a textured, coloured quad and draws them in batches of up to 20 through Do_Render. Outside
 * PLAY state, Add hands whole strings to the sony object and returns its handle. Add_Multiline
 * word-wraps text into lines through Add or Centre and can shift the finished block using those
 * handles. Init must run first, as it fills the pool and sets up the font textures, shader, vertex
 * buffer and pixel-to-screen matrix. Fade_Up, Fade_Down and Clear_Fade set a shared fade level
 * that Update uses to cap every letter's alpha.
 */
using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;

namespace First
{
	public class Fonts
	{
		const int MAX_LETTERS = 500;

		const int MAX_FONTS = 4;

		/// <summary>
		/// Letters per draw call; each letter is two triangles of six vertices, which sizes the
		/// staging arrays and the vertex buffer.
		/// </summary>
		private const int BATCH_SIZE=20;

    /// <summary>
    /// Uploaded as u_WorldMatrix on each Do_Render; Init builds it from the screen size.
    /// </summary>
    public Matrix4 trans_matrix;
		
    /// <summary>
    /// Staging arrays for one batch: 3 position, 2 texture and 4 colour floats per vertex. Being
    /// static, they are shared by every Fonts instance.
    /// </summary>
    static float[] vertices = new float[BATCH_SIZE*6*3];
    static float[] texcoords = new float[BATCH_SIZE*6*2];
    static float[] colours = new float[BATCH_SIZE*6*4];

    /// <summary>
    /// Write offsets into the staging arrays and the count of staged letters; Update advances them
    /// and Do_Render resets them to zero after drawing.
    /// </summary>
    static int off_verts = 0;
    static int off_coords = 0;
    static int off_colours = 0;
    static int buf_count = 0;

    public const bool  USE_SPRITES          = true;
    const int   index_size          = 4;

    /// <summary>
    /// One pool slot. When drawing, Update reads active, letter, x, y, z, font, width, height,
    /// special and the r, g, b and a floats.
    /// </summary>
    struct Letter
    {
			public bool		active;
			public char		letter;
			public float	x;
			public float	y;
			public float	z;
			public float	rotation;
			public float	scale;
			public int		type;
			public float	dx;
			public float	dy;
			public float	scale_x;
			public float	scale_y;
			public float	width;
			public float	height;
			
			public UInt32	col;
			public float	r;
			public float	g;
			public float	b;
			public float	a;

			public int		font;
			/// <summary>
			/// 1 makes Update lower the alpha by 0.01 per call and free the slot once it reaches
			/// zero.
			/// </summary>
			public int		special;
		}

    ShaderProgram       shader_program;

    VertexBuffer        vertex_buffer;

    GraphicsContext     graphics;

    Letter[]            letters = new Letter[MAX_LETTERS];
    
    public int warning;
    
    public ImageRect rect_screen;

    Texture2D[]         textures  = new Texture2D[MAX_FONTS];
    
    /// <summary>
    /// Multiply letter positions and sizes before they are turned into vertex positions.
    /// </summary>
    float				x_scaler;
    float				y_scaler;
    
    Sony sony;
    
 		bool					fade_up				=	false;	
 		bool					fade_down			=	false;
 		/// <summary>
 		/// Fade level from 0 to 1; while either fade flag is set, each letter's alpha is capped at
 		/// this value.
 		/// </summary>
 		float					fade_up_amount		=	1.0f;

		/// <summary>
		/// Slot indices Add_Letter tries before scanning the whole pool; maybe_free moves one past
		/// each slot handed out.
		/// </summary>
		int						maybe_free		=	0;
		int						maybe_dead		=	0;
	
	public Fonts()
	{	
	}

	/// <summary>
	/// Must run once before Update or any Add; the scalers convert caller coordinates to screen
	/// pixels.
	/// </summary>
	public void Init(GraphicsContext in_graphics, float _x_scaler, float _y_scaler, Sony _sony)
  {
  	x_scaler = _x_scaler;
  	y_scaler = _y_scaler;
  	sony = _sony;
  	
    int  lp;

    // Empties the pool, so Add_Letter sees every slot as free.
    for (lp=0;lp<MAX_LETTERS;lp++)
    {
			letters[lp] 		=	new Letter();
			letters[lp].active	=	false;
    }

    FontManager.Init();
    
    textures[0] = FontManager.Get_Font_Map_Texture(0);
    textures[1] = FontManager.Get_Font_Map_Texture(1);
    textures[2] = FontManager.Get_Font_Map_Texture(2);
    textures[3] = FontManager.Get_Font_Map_Texture(3);

    graphics = in_graphics;
    
    shader_program = new ShaderProgram("/Application/shaders/Font.cgx");
  
    // Uniform index 0 is the one Do_Render fills with trans_matrix.
    shader_program.SetUniformBinding(0, "u_WorldMatrix");

    rect_screen = graphics.Screen.Rectangle;
        
    // Room for one full batch, with position, texture coordinate and colour streams in that order,
    // matching the stream indices Do_Render uses in SetVertices.
    vertex_buffer  =  new VertexBuffer(BATCH_SIZE*6, VertexFormat.Float3, VertexFormat.Float2, VertexFormat.Float4);

    // Vertex positions are pixels times scaler divided by 128, so this gives x' = v*256/Width - 1
    // and y' = 1 - v*256/Height, with y growing downward. On a 960-wide screen with x_scaler 1,
    // pixel 480 gives v = 3.75 and x' = 0, the centre.
    trans_matrix = new Matrix4( 256.0f/rect_screen.Width, 0.0f,                 0.0f, 		 0.0f,
															0.0f,                 -256.0f/rect_screen.Height, 0.0f, 		 0.0f,
															0.0f,                 0.0f,                 0.0f,     0.0f,
												 		 -1.0f,                  1.0f,                 0.0f,     1.0f	);
 	}

	/// <summary>
	/// Steps the fade, then stages every active letter in pool order and draws them, flushing
	/// whenever the font changes or a batch fills.
	/// </summary>
	public void Update()
 	{
 		// Fade up adds 1/256 per call, so a full fade from 0 takes 256 calls; at 1 the flag
 		// clears.
 		if (fade_up)
 		{
	 		if (fade_up_amount<1.0f)
	 		{
	 			fade_up_amount	+=	1.0f/256.0f;
	 			if (fade_up_amount>1.0f)
	 			{
	 				fade_up_amount	=	1.0f;
	 			}
	 		}
	 		else
	 		{
	 			fade_up = false;
	 			fade_up_amount	=	1.0f;
	 		}
 		}
 
 		// Fade down stays set after reaching 0, so letters remain hidden until Fade_Up or
 		// Clear_Fade.
 		if (fade_down)
 		{
	 		if (fade_up_amount>1.0f/256.0f)
	 		{
	 			fade_up_amount	-=	1.0f/256.0f;
	 		}
	 		else
	 		{
	 			fade_up_amount	=	0.0f;
	 		}
 		}

    // Alpha blending lets faded and partly transparent glyphs mix with what is already drawn.
    graphics.SetShaderProgram(shader_program);
    graphics.Enable(EnableMode.Blend);
    graphics.SetBlendFunc(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);
    graphics.SetBlendFuncAlpha(BlendFuncMode.Add, BlendFuncFactor.SrcAlpha, BlendFuncFactor.OneMinusSrcAlpha);


    float           a, b;
    int             lp;
    int             use_font	=	-1;
    float 					use_alpha;

    // Each frame starts with an empty batch.
    off_verts = 0;
    off_coords = 0;
    off_colours = 0;
    buf_count = 0;

    for (lp=0;lp<MAX_LETTERS;lp++)
    {
			if (letters[lp].active)
			{
				int		this_font	=	letters[lp].font;
				
				// A texture change must flush what is staged, because those quads belong to the
				// previous font's texture. On the first active letter nothing is staged, and
				// Do_Render returns at once.
				if (use_font!=this_font)
				{
					Do_Render(buf_count);
					graphics.SetTexture(0, textures[this_font]);
					use_font	=	this_font;
				}
				

				// Writes this glyph's six texture coordinates at off_coords.
				FontManager.Set_Letter_UV(letters[lp].font,letters[lp].letter,off_coords,ref texcoords);
				
				// A letter freed here is still drawn this frame, with alpha 0.
				if (letters[lp].special==1)
				{
					letters[lp].a	-=	0.01f;
					if (letters[lp].a<=0.0f)
					{
						letters[lp].a		=	0.0f;
						letters[lp].active	=	false;
					}
				}

				use_alpha	=	letters[lp].a;
				
				if (fade_up || fade_down)
				{
					if (fade_up_amount<use_alpha)
					{
						use_alpha		=	fade_up_amount;	
					}
				}

				// All six vertices share one colour, 24 floats per letter.
				colours[off_colours+ 0] = colours[off_colours+ 4] = colours[off_colours+ 8] = colours[off_colours+12] = colours[off_colours+16] = colours[off_colours+20] = letters[lp].r;	
				colours[off_colours+ 1] = colours[off_colours+ 5] = colours[off_colours+ 9] = colours[off_colours+13] = colours[off_colours+17] = colours[off_colours+21] = letters[lp].g;	
				colours[off_colours+ 2] = colours[off_colours+ 6] = colours[off_colours+10] = colours[off_colours+14] = colours[off_colours+18] = colours[off_colours+22] = letters[lp].b;	 
				colours[off_colours+ 3] = colours[off_colours+ 7] = colours[off_colours+11] = colours[off_colours+15] = colours[off_colours+19] = colours[off_colours+23] = use_alpha;
				
				a	=	letters[lp].x*x_scaler;
				b	=	letters[lp].y*y_scaler;
				
		    // Quad as two triangles: vertex 0 is left-top, 1 and 3 are left-bottom, 2 and 4 are
		    // right-top and 5 is right-bottom, in the units trans_matrix expects.
		    vertices[off_verts + 0] = a/128.0f; 															vertices[off_verts +  1] = b/128.0f; 																		vertices[off_verts +  2] = letters[lp].z;
		    vertices[off_verts + 3] = vertices[off_verts + 9] = a/128.0f; 						vertices[off_verts + 4] = vertices[off_verts + 10] = b/128.0f+((letters[lp].height*y_scaler)/128.0f);			vertices[off_verts +  5] = vertices[off_verts + 11] = letters[lp].z;
		    vertices[off_verts + 6] = vertices[off_verts + 12] = a/128.0f + (letters[lp].width*x_scaler)/128.0f;  vertices[off_verts + 7] = vertices[off_verts + 13] = b/128.0f; 				vertices[off_verts +  8] = vertices[off_verts + 14] = letters[lp].z;
        vertices[off_verts +  15]	= a/128.0f + (letters[lp].width*x_scaler)/128.0f;  vertices[off_verts + 16] = b/128.0f+((letters[lp].height*y_scaler)/128.0f);	vertices[off_verts + 17] = letters[lp].z;

        buf_count++;

        off_verts 			+= 	3*6;
        off_coords 			+= 	2*6;
				off_colours 		+= 	4*6;
				
				// A full batch is drawn now, and the offsets restart at zero.
				if (buf_count>=BATCH_SIZE)
				{
					Do_Render(buf_count);
				}
			}
    }
	
 		// Draws the remaining partial batch.
 		Do_Render(buf_count);
  }

  /// <summary>
  /// Uploads the whole staging arrays but draws only the first count*6 vertices, then resets the
  /// staging offsets; it does nothing when count is below 1.
  /// </summary>
  void Do_Render(int count)
  {
  	if (count<1) return;
  	
    vertex_buffer.SetVertices(0, vertices);
    vertex_buffer.SetVertices(1, texcoords);
    vertex_buffer.SetVertices(2, colours);

    shader_program.SetUniformValue(0, ref trans_matrix);

    graphics.SetVertexBuffer(0, vertex_buffer);
    graphics.DrawArrays(DrawMode.Triangles, 0, count*6);

    off_verts = 0;
    off_coords = 0;
    off_colours = 0;
    buf_count = 0;
  }

 	/// <summary>
 	/// Claims a free slot and fills it from the arguments. Returns the slot index, or -1 when all
 	/// 500 slots are active, in which case nothing is added.
 	/// </summary>
 	public int	Add_Letter(int font, char letter, float scale, float x, float y, float z, UInt32 colour, int special)
 	{
 		bool	free = false;
 		int		ptr;
 		int		this_ptr=-1;

 		warning	=	0;


		// Tries the slot after the last one handed out first, then slot maybe_dead, then scans
		// from index 0 and takes the lowest free slot.
		if (letters[maybe_free].active==false)
		{
			this_ptr	=	maybe_free;
			letters[this_ptr].active	=	true;
			free	=	true;
		}
		else
		{
			if (letters[maybe_dead].active==false)
			{
				this_ptr	=	maybe_dead;
				letters[this_ptr].active	=	true;
				free	=	true;
			}				
			else
			{	
				for (ptr=0 ; ptr<MAX_LETTERS ; ptr++)
				{
					if (letters[ptr].active==false && free==false)
					{
						free = true;
						this_ptr = ptr;
						letters[ptr].active = true;
						maybe_free	=	ptr;
						break;
					}
				}
			}
		}
		
		// Wraps at MAX_LETTERS, so after slot 499 the next try is slot 0.
		maybe_free++;
		if (maybe_free>=MAX_LETTERS)
		{
			maybe_free	=	0;
		}
		
				
		if (free==true)
		{	
			letters[this_ptr].letter	=	letter;
			
			letters[this_ptr].active	=	true;

			letters[this_ptr].rotation	=	0.0f;
			letters[this_ptr].x		=	x;
			letters[this_ptr].y 	=	y;
			letters[this_ptr].type		=	0;
			letters[this_ptr].font		=	font;
        
			letters[this_ptr].width		=	FontManager.Get_Letter_Size(font,letter).X;
			letters[this_ptr].height	=	FontManager.Get_Letter_Size(font,letter).Y;

       	letters[this_ptr].special	=	special;

			letters[this_ptr].col		=	colour;
			// Colour holds alpha in the top byte and red in the lowest: 0xff0000ff gives a 1, r 1,
			// g 0 and b 0. The shifts act on an unsigned value, so no sign bits enter.
			letters[this_ptr].a			=	(float)(colour>>24)/255.0f;
			letters[this_ptr].r			=	(float)(colour<<24>>24)/255.0f;
			letters[this_ptr].g			=	(float)(colour<<16>>24)/255.0f;
			letters[this_ptr].b			=	(float)(colour<<8>>24)/255.0f;

			letters[this_ptr].scale		=	1.0f;
						

			letters[this_ptr].scale_x		=	1.0f;
			letters[this_ptr].scale_y		=	1.0f;
			
			letters[this_ptr].z	=	z;
			letters[this_ptr].dx 	=	0.0f;
			letters[this_ptr].dy 	=	0.0f;
		}
 		
 		return(this_ptr);
 	}


 	public int		Add(int font, string text, int x, int y)
 	{
 		// White, opaque, scale 1 and no special behaviour.
 		return(Add(font,text,x,y,1.0f,0,0xffffffff));
 	}

 	
 	public int	Add(int font, string text, int x, int y, float scale, int special)
 	{
 		return(Add(font,text,x,y,scale,special,0xffffffff));
 	}
 	
 	/// <summary>
 	/// Outside PLAY state this returns the sony handle for the whole string. In PLAY state it
 	/// places one pooled letter per visible character and returns -1.
 	/// </summary>
 	public int	Add(int font, string text, int x, int y, float scale, int special, UInt32 colour)
 	{
		float	cur,add;
 		
 		cur = x;
 		
 		// Translation happens before layout, so widths are those of the translated string.
 		text	=	Translation.Translate_String(text);
 		
 		if (Menus.current_state!=STATES.PLAY)
 		{
 			return(sony.Create(text, x, y, colour, font, true));
 		}
 		
 		for (int loop=0 ; loop<text.Length ; loop++)
		{
		    	// Space and control characters are not drawn; they advance 10 units, or 20 for
		    	// fonts below 3.
		    	if (text[loop] >= '!') // 33
					{
		    		add	=	Add_Letter(font, text[loop], 1.0f, cur, y, 0.0f, colour, special);
						// The next letter starts after this glyph's unscaled width.
						cur	+=	FontManager.Get_Letter_Size(font,text[loop]).X;
					}
					else
					{
						cur	+=	10;
						if (font<3)
						{
							cur += 10;
						}
					}
		}
 		return(-1);
    }

    /// <summary>
    /// Word-wraps text to width and places each finished line at y plus the running line offset, so
    /// the first line sits one scaled font height below y. Returns the height used: two lines with
    /// font height 20 at scale 1 leave cur_y at 40, so 60 is returned.
    /// </summary>
    public int Add_Multiline(int font, string text, int x, int y, float width, float scale, int special, UInt32 colour)
    {
    	text	=	Translation.Translate_String(text);
    
    	int			cur_y = 0;
    
    	int			count = 101;
    	
    	float		cur_x = 0;
    	
    	string split = "\n";
    	
    	int pos = 0;
    	
    	int inc = text.Length;
    	
    	int fx;
    	
    	int ws,we;
    	
    	bool	ln = false;
    	bool	sp = false;

      int font_height 	= FontManager.Get_Font_Height(font);
	
			string		page_text = "";
			
			// Handles returned for each line, used by the 0x02 shift below.
			System.Collections.Generic.List<int>	line_sprites	=	new System.Collections.Generic.List<int>();
    	
			while(pos<inc)
		  {
		  		// A newline found at pos itself moves down a line and draws the text gathered
		  		// before it, as when a word ends at a newline. The search below starts at pos+1,
		  		// so a word always holds at least one character.
		  		if (text.Substring(pos,1)==split)
		  		{
		  			cur_x				=	0;
		  			cur_y				+=	(int)(font_height*scale);
		  			if (page_text.Length > 0)
		  			{
		  				line_sprites.Add(((special&0x01)==0x01) ? Centre(font, page_text, (int)(x+(width*0.5f)), y+cur_y, scale, 0, colour) : Add(font, page_text, x, y+cur_y, scale, 0, colour));
		  				page_text = "";
		  			}
		  			pos += split.Length;
		  		}
					else
					{
	  				fx	=	text.IndexOf(split,pos+1);
            
          	ws	=	text.IndexOf(" ",pos+1);

						count++;
						
						ln	=	false;
						sp	=	false;
						
          	// The word ends at whichever comes first, the next newline or the next space. A space
          	// stays with the word, while a newline is left out and skipped later through pos. With
          	// neither, the word runs to the end of the text.
          	if (fx>=0 && ws>=0)
          	{
          		if (fx>ws)
          		{
          			we	=	ws;
          			sp	=	true;
          		}	
          		else
          		{
          			we	=	fx;
          			ln	=	true;
          		}
            }
          	else
          	{
	          	if (fx>=0)
	          	{
	          		we	=	fx;
	          		ln	=	true;
	          	}
	          	else
	          	{
	          		if (ws>=0)
	          		{
	          			we	=	ws;
	          			sp	=	true;
	          		}
	          		else
	          		{
	        			  we = inc;
	        			}
	        		}
          	}

          	int				str_length	=	we-pos;
          	
          	if (sp) str_length ++;
						
						float			str_width = FontManager.Get_Font(font).GetTextWidth(text.Substring(pos, str_length))*scale;

 						// A word that would pass width first sends the gathered line to the next
 						// row and then starts a fresh line. With width 100, "Hello " 60 wide and
 						// "world" 50 wide, 60+50 > 100, so "Hello " becomes one line and "world"
 						// the next.
 						if ((cur_x + str_width) > width)
						{
								cur_x =	0;
								cur_y +=	(int)(font_height*scale);

						  	if ((special&0x01)==0x01)
          		{
          			line_sprites.Add(Centre(font, page_text, (int)(x+(width*0.5f)), y+cur_y , scale,  0, colour));
          		}
          		else
          		{
          			line_sprites.Add(Add(font, page_text, (int)(x+cur_x), y+cur_y, scale,  0, colour));
          		}

								page_text	=	"";

						}

          	string	this_text	=	text.Substring(pos, str_length);
          	
          	page_text	+=	this_text;
          	
          	if (page_text.Length<10)
          	{
          		if(count==100)
          		{
	        			Add(font, this_text, (int)(x+cur_x), y+cur_y, scale,  0, colour);
          		}
          	}
        	
						cur_x	+=	str_width;

						// A word ending at a newline closes its line at once.
						if (ln)
						{
							cur_x =	0;
							cur_y +=	(int)(font_height*scale);

						  if ((special&0x01)==0x01)
          		{
          			line_sprites.Add(Centre(font, page_text, (int)(x+(width*0.5f)), y+cur_y , scale,  0, colour));
          		}
          		else
          		{
          			line_sprites.Add(Add(font, page_text, (int)(x+cur_x), y+cur_y, scale,  0, colour));
          		}
          		
							page_text	=	"";
						}
						
	    			// Also skips the newline, but not the space, which str_length already counted.
	    			pos +=	str_length + (sp ? 0 : 1);
	    		}
		  }
		  
		  // Whatever remains after the last break becomes the final line.
		  if (!string.IsNullOrEmpty(page_text))
		  {
				cur_x	=	0;
				cur_y +=	(int)(font_height*scale);

				if ((special&0x01)==0x01)
        {
        	line_sprites.Add(Centre(font, page_text, (int)(x+(width*0.5f)), y+cur_y, scale,  0, colour));
        }
        else
        {
        	line_sprites.Add(Add(font, page_text, (int)(x+cur_x), y+cur_y, scale,  0, colour));
        }
        
				page_text	=	"";
			}
			
			if ((special&0x02)>0)
			{
			  int split_size	=	line_sprites.Count;
			  
			  // The block moves up by half its height from the first line to the last, with lines
			  // spaced by the scaled font height. For example 3 lines with a font height of 20 at
			  // scale 1 move up by 20. This needs sprite handles, so it only applies outside PLAY
			  // state.
			  int	offset	=	(int)(((split_size-1)*(int)(font_height*scale))*0.5f);
			  
			  for (int lp=0 ; lp< split_size ; lp++)
			  {
			  	float x1 = 0.0f, y1 = 0.0f;
			  	
			  	sony.Get_Position(line_sprites[lp],ref x1,ref y1);
			  
			  	sony.Set_Position(line_sprites[lp],x1,y1-offset);
			  }
			}
			
      return(cur_y+font_height);
    }

    /// <summary>
    /// Starts the text half its unscaled width left of x, so it is centred on x; returns Add's
    /// result.
    /// </summary>
    public int Centre(int font, string text, int x, int y, float scale, int special, UInt32 colour)
    {
    	text	=	Translation.Translate_String(text);
    	
    	float	str_width = FontManager.Get_Font(font).GetTextWidth(text);
    	
    	return(Add(font, text, (int)(x-(str_width*0.5f)), y, scale,  special, colour));
    }
    
    /// <summary>
    /// Uses 598 as the centre x, the same value Time and Centre_And_Time use.
    /// </summary>
    public void Centre(int font, string text, int y, float scale, int special, UInt32 colour)
    {
    	Centre(font, text, 598, y, scale, special, colour);
    }

    public void Time(int font, int time, int x, int y, float scale, int special, uint colour)
    {
    	string	time_text	=	Time_String(time);
    	
			// With special 2, the time is centred on x 598 and the given x is replaced.
			if (special==2)
			{
				float	time_width	=	Length(font, time_text, scale);
				
				x	=	(int)(598.0f-(time_width*0.5f));
			}
    	
    	Add(font, time_text, x, y, scale,  special, colour);
    }

    public void Centre_And_Time(int font, string text, int time, int y, float scale, int special, uint colour)
    {
    	int x;
    	string	time_text	=	Time_String(time);
    	
    	// Centres the label and the time together, as one string.
    	float	full_width	=	Length(font, text+time_text, scale);

			x	=	(int)(598.0f-(full_width*0.5f));

			Add(font, text+time_text, x, y, scale,  special, colour);
    }

		/// <summary>
		/// Divides time by 60 for seconds, then shows minutes, seconds and the remainder scaled to
		/// 0..97. For example, 3725 gives 62 seconds, so "01" and "02", and 5/60*99 = 8.25 gives
		/// "08": "01:02:08". Negative time gives dashes.
		/// </summary>
		public static string Time_String(int time)
		{
			if (time<0)
			{
				return	"--:--:--";
			}
			else
			{
				int	ss = time;
				
				ss/=60;
				
				string	mm;
				
				if ((ss/60)<10) 
				{
					mm = "0" + (ss/60).ToString();
				}
				else
				{
					mm = (ss/60).ToString();
				}
				
				string dd;
				
				if ((ss%60)<10)
				{
					dd = "0" + (ss%60).ToString();
				}
				else
				{	
					dd = (ss%60).ToString();
				}
				
				ss	= time%60;
				
				ss	= (int)(((float)ss/60.0f)*99.0f);
				
				string	ms;
				
				if (ss<10)
				{
					ms = "0" + ss.ToString();
				}
				else
				{
					ms = ss.ToString();
				}
				
				return(mm+":"+dd+":"+ms);
			}
		}
    /// <summary>
    /// Width of the translated text as the font measures it.
    /// </summary>
    public float Length(int font, string text, float scale)
    {
    	text	=	Translation.Translate_String(text);
    	
    	return FontManager.Get_Font(font).GetTextWidth(text);
    }

    /// <summary>
    /// Frees every pooled letter and also clears the sony text made outside PLAY state.
    /// </summary>
    public void Clear()
    {
			for (int loop=0 ; loop<MAX_LETTERS ; loop++)
			{
				letters[loop].active = false;
			}
			
			sony.Clear_Text();
	}
	
  /// <summary>
  /// Starts from full brightness; Update then lowers the cap by 1/256 per call until it reaches 0.
  /// </summary>
  public void Fade_Down()
  {
  		fade_up_amount = 1.0f;
  		fade_down			 = true;
  }

  /// <summary>
  /// Starts from invisible and cancels any fade down.
  /// </summary>
  public void Fade_Up()
  {
 	  	fade_up 						= true;
 			fade_up_amount 			= 0.0f;
 			fade_down						= false;
  }

  /// <summary>
  /// Removes the fade cap.
  /// </summary>
  public void Clear_Fade()
  {
  	fade_down	=	false;
  	fade_up 	=	false;
  	fade_up_amount = 1.0f;
  }
  
  }
}
