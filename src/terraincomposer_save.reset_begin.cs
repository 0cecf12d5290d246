/*
 * Resets splat, tree and grass data on the listed terrains, saves and restores scene object links
 * by GameObject name, tests and samples colors against per-channel ranges, splits normalized
 * floats into the byte_hi, byte_hi2 and byte_lo fields, draws a top-down wireframe of a mesh into
 * a texture, and prepares shared state for a generation run. set_references stores names that
 * restore_references later passes to GameObject.Find, so the first must run while the links are
 * still valid. generate_begin drops terrains[] entries without a Terrain or TerrainData, then
 * checks the output flags and splat counts, returning a negative code on failure. On success it
 * sizes the per-terrain buffers, calls loop_prelayer and generate_terrain_start, and sets
 * generate.
 */
using UnityEngine;
using System;

public partial class terraincomposer_save : MonoBehaviour
{

/// <summary>
/// Without runtime_create_terrain, it clears the splat_alpha textures and pushes a one-sample
/// alphamap back. With it, it writes a cached full-size alphamap that is rebuilt only when its size
/// no longer matches.
/// </summary>
public virtual void terrain_reset_splat (terrain_class preterrain1)
	{
		if (!preterrain1.terrain)
			return;
		
		if (!preterrain1.terrain.terrainData)
			return;
		
		if (!settings.runtime_create_terrain)
		{
			if (preterrain1.splat_alpha != null)
			{
				if (preterrain1.splat_alpha.Length > 0)
					texture_fill(preterrain1.splat_alpha[0], new Color(1,0,0,0), true); 
				if (preterrain1.splat_alpha.Length > 1)
				{
					for (int i = 1; i < preterrain1.splat_alpha.Length; i++)
						texture_fill(preterrain1.splat_alpha[i], new Color(0,0,0,0), true); 
				}
				
				preterrain1.terrain.terrainData.SetAlphamaps(0,0,preterrain1.terrain.terrainData.GetAlphamaps(0,0,1,1)); 
				preterrain1.color_terrain = new Color(0.5f,0.5f,1,1); 
			}
		}
		else
	    {
			UInt64 alphamapresolution = 0; 
			int size_x = preterrain1.terrain.terrainData.alphamapResolution; 
			int splat_layers = preterrain1.terrain.terrainData.alphamapLayers; 
			bool clear = false; 
			int y, x;
			
			// This is the element count of a size_x by size_x by splat_layers array, used to tell
			// whether the cached alphamap still fits this terrain.
			alphamapresolution = (UInt64)(size_x*size_x*splat_layers); 
			// The alphamap field is kept between calls. A reused array keeps whatever weights it
			// already holds; only a newly allocated one is reset.
			if (alphamap == null) 
			{
				alphamap = new float[size_x, size_x, splat_layers]; 
				clear = true; 
			}
			else
				if (alphamapresolution != (UInt64)alphamap.Length)
				{
					alphamap = new float[size_x, size_x, splat_layers]; 
					clear = true; 
				}
			
			// A new float array starts at zero, so setting layer 0 to 1 gives every sample full
			// weight on the first layer and none on the others.
			if (clear == true)
			{
				for (y = 0; y < size_x; y++) 
				{
					for (x = 0; x < size_x; x++)
						alphamap[x,y,0] = 1; 
				}
			}
			preterrain1.terrain.terrainData.SetAlphamaps(0,0,alphamap); 
		}
	}
	
			
	/// <summary>
	/// Calls terrain_reset_splat on each listed terrain in turn, then empties the cache.
	/// </summary>
	public virtual void terrain_all_reset_splat ()
	{
		for (int i = 0; i < terrains.Count; i++) 
			terrain_reset_splat(terrains[i]);
	
		//if autocreate runtime terrain, must clear alphamap to create newly
		if (settings.runtime_create_terrain) 
		{
			// A 0x0x0 array has length 0, which never matches a real terrain, so the next
			// terrain_reset_splat call allocates and clears a fresh alphamap.
			alphamap = new float[0, 0, 0]; 
		}
	}
	
	
	/// <summary>
	/// Sets pixels one at a time. Passing apply as false lets a caller make several edits before a
	/// single Apply upload.
	/// </summary>
	public virtual void texture_fill (Texture2D texture, Color color, bool apply)
	{
		int size_x = texture.width; 
		int size_y = texture.height; 
		
		for (int y = 0; y < size_y; y++) 
		{
			for (int x = 0; x < size_x; x++) 
				texture.SetPixel(x, y, color); 
		}		
		if (apply == true)
			texture.Apply(); 
	}
	
	
	/// <summary>
	/// When all is false, only preterrain1 is cleared. When all is true, preterrain1 is ignored and
	/// every listed entry with a Terrain is cleared.
	/// </summary>
	public virtual void terrain_reset_trees (terrain_class preterrain1, bool all)
	{
		if (all == false)
		{
			if (!preterrain1.terrain)
				return; 
			
			preterrain1.terrain.terrainData.treeInstances = new TreeInstance[0]; 
			preterrain1.color_terrain = new Color(0.5f,0.5f,1,1); 
		}
		else
		{
			for (int i = 0; i < terrains.Count; i++) 
			{
				if (!terrains[i].terrain)
					continue; 
				
				terrains[i].terrain.terrainData.treeInstances = new TreeInstance[0]; 
				terrains[i].color_terrain = new Color(0.5f,0.5f,1,1); 
			}
		}
	}
	
	
	public virtual void terrain_reset_grass (terrain_class preterrain1, bool all)
	{
		// The zero-filled array is sized from the passed terrain, even when all is true; an entry
		// without a Terrain starts it empty, and the loop below sizes it per tile.
		int[,] detail_data = preterrain1.terrain ? new int[preterrain1.terrain.terrainData.detailResolution, preterrain1.terrain.terrainData.detailResolution] : new int[0, 0]; 
		int i; 
		
		if (all == false)
		{
			if (!preterrain1.terrain)
				return; 
			
			// Writing the zero array at offset 0,0 for each detail prototype index sets every
			// grass density on the tile to zero.
			for (i = 0; i < preterrain1.terrain.terrainData.detailPrototypes.Length; i++)
            	preterrain1.terrain.terrainData.SetDetailLayer(0, 0, i, detail_data);
			
			preterrain1.color_terrain = new Color(0.5f, 0.5f, 1f); 
		}
		else
		{
			for (int t = 0; t < terrains.Count; t++) 
			{
				if (!terrains[t].terrain)
					continue; 
			
				// Mathf.Sqrt of the element count gives back the side length of the square array,
				// e.g. 1024*1024 elements gives 1024. A new array is made only when a tile's
				// detail resolution differs.
				if (terrains[t].terrain.terrainData.detailResolution != Mathf.Sqrt(detail_data.Length))
					detail_data = new int[terrains[t].terrain.terrainData.detailResolution, terrains[t].terrain.terrainData.detailResolution]; 
			
				for (i = 0; i < terrains[t].terrain.terrainData.detailPrototypes.Length; i++)
				    terrains[t].terrain.terrainData.SetDetailLayer(0, 0, i, detail_data);
				
				terrains[t].color_terrain = new Color(0.5f, 0.5f, 1f); 
			}
		}
	}
	

	/// <summary>
	/// Returns true when another entry in terrains already points at the same Terrain, and in that
	/// case clears preterrain.terrain. The reference check terrains[i] != preterrain keeps the
	/// entry from matching itself.
	/// </summary>
	public virtual bool terrains_check_double (terrain_class preterrain)
	{
		bool found = false; 
		for (int i = 0; i < terrains.Count; i++) 
		{
			if ((terrains[i].terrain == preterrain.terrain) && (preterrain.terrain != null) && (terrains[i] != preterrain))
			{
				preterrain.terrain = null; 
				found = true;	
			}
		}
		return found; 
	}
	
	
	public virtual void erase_terrain (int number)
	{
		// The last remaining entry is set to null rather than removed, so the list never becomes
		// empty.
		if (terrains.Count > 1)
			terrains.RemoveAt(number);
		else
			terrains[number] = null; 
		
		// When a single entry is left, its tile position and tile count go back to a one-by-one
		// layout.
		if ((terrains.Count == 1) && (terrains[0] != null))
		{
			terrains[0].tile_x = 0; 
			terrains[0].tile_z = 0; 
			terrains[0].tiles = new Vector2(1,1); 
		}
		
		set_smooth_tool_terrain_popup(); 
		set_terrain_text(); 
	}

	
	/// <summary>
	/// Relinks from names saved by set_references. GameObject.Find only returns active objects, so
	/// an inactive or renamed object is not found.
	/// </summary>
	public virtual void restore_references ()
	{
		GameObject find; 
		GameObject check = null; 
		
		//restore terrain
		for (int i = 0; i < terrains.Count; i++) 
		{
			check = null; 
			if (terrains[i].name != string.Empty)
			{
				check = GameObject.Find(terrains[i].name); 
				// The terrain link is overwritten whenever an object is found. If that object has
				// no Terrain component, the as-cast leaves the link null.
				if (check)
					terrains[i].terrain = check.GetComponent(typeof(Terrain)) as Terrain; 
			}
		}
		
		//restore reference
		for (int j = 0; j < prelayers.Count; j++) 
		{
			for (int k = 0; k < prelayers[j].layer.Count; k++) 
			{
				for (int i = 0; i < prelayers[j].layer[k].object_output.@object.Count; i++) 
				{
					object_class objects = prelayers[j].layer[k].object_output.@object[i];
					
					if (objects.name != string.Empty)
					{
						// Object and parent links are filled only when they are currently empty,
						// so existing links are kept.
						if (!objects.object1)
							objects.object1 = GameObject.Find(objects.name);
					}
					
					if (objects.parent_name != string.Empty)
					{
						if (!objects.parent)
						{
							find = GameObject.Find(objects.parent_name);
							if (find)
								objects.parent = find.transform;	
						}
					}
				}
			}
		}
	}

		
	/// <summary>
	/// Copies the current names of the linked terrains, objects and parents into the name fields
	/// that restore_references searches for.
	/// </summary>
	public virtual void set_references ()
	{
		for (int i = 0; i < terrains.Count; i++) 
		{
			if (terrains[i].terrain)
				terrains[i].name = terrains[i].terrain.name; 
		}
		
		for (int j = 0; j < prelayers.Count; j++) 
		{
			for (int k = 0; k < prelayers[j].layer.Count; k++) 
			{
				for (int i = 0; i < prelayers[j].layer[k].object_output.@object.Count; i++) 
				{
					object_class objects = prelayers[j].layer[k].object_output.@object[i];
					
					if (objects.object1)
						objects.name = objects.object1.name; 
					
					if (objects.parent)
						objects.parent_name = objects.parent.name; 
				}
			}
		}
	}
	
	
	/// <summary>
	/// Returns how far the color lies through the range, measured as the sum of the rgb offsets
	/// over the sum of the rgb ranges. It returns 0 outside the box and ignores alpha.
	/// </summary>
	public virtual float calc_color_pos (Color color, Color color_start, Color color_end)
	{
		Color color_start_save = color_start; 
		Color color_range; 
		float dt_max = 0;
		float dt = 0;
		float value;
		
		// Each channel is ordered on its own, using the saved copy of the original start, so the
		// start and end colors may be given either way round.
		if (color_start.r > color_end.r)
		{
			color_start.r = color_end.r;
			color_end.r = color_start_save.r;
		}
		if (color_start.g > color_end.g)
		{
			color_start.g = color_end.g;
			color_end.g = color_start_save.g;
		}
		if (color_start.b > color_end.b)
		{
			color_start.b = color_end.b;
			color_end.b = color_start_save.b;
		}
		
		color_range = color_end - color_start; 
		color -= color_start; 

		if ((color.r < 0) || (color.g < 0) || (color.b < 0) || 
		    (color.r > color_range.r) || (color.g > color_range.g) || (color.b > color_range.b))
			value = 0; 
		else
		{
			// Example: start (0,0,0), end (1,0.5,0) and color (0.5,0.25,0) give dt_max 1.5 and dt
			// 0.75, so the result is 0.5.
			dt_max += color_range.r + color_range.g + color_range.b;  
			dt += color.r + color.g + color.b; 
			
			// When start equals end in all three channels, a color inside that single-point box
			// returns 1 instead of dividing by zero.
			if (dt_max == 0)
				value = 1; 
			else
				value = dt/dt_max;
		}
		return value; 
	}
	
	
	/// <summary>
	/// An inclusive per-channel box test on r, g and b, with each channel's bounds ordered first as
	/// in calc_color_pos. Alpha is not tested.
	/// </summary>
	public virtual bool color_in_range (Color color, Color color_start, Color color_end)
	{
		Color color_start_save = color_start; 

		if (color_start.r > color_end.r)
		{
			color_start.r = color_end.r;
			color_end.r = color_start_save.r;
		}
		if (color_start.g > color_end.g)
		{
			color_start.g = color_end.g;
			color_end.g = color_start_save.g;
		}
		if (color_start.b > color_end.b)
		{
			color_start.b = color_end.b;
			color_end.b = color_start_save.b;
		}
		
		if (	(color.r >= color_start.r) && (color.r <= color_end.r) &&
			   	(color.g >= color_start.g) && (color.g <= color_end.g) && 
			   	(color.b >= color_start.b) && (color.b <= color_end.b)	)
			return true; 
		else
			return false; 
	}


	public virtual Color random_color_from_range (Color color_start, Color color_end)
	{
		// new Color() starts at all zeros, so the returned alpha is 0.
		Color value = new Color();
		AnimationCurve color_r = AnimationCurve.Linear(0,color_start.r,1,color_end.r); 
		AnimationCurve color_g = AnimationCurve.Linear(0,color_start.g,1,color_end.g); 
		AnimationCurve color_b = AnimationCurve.Linear(0,color_start.b,1,color_end.b); 
		// One random number drives all three curves, so the result lies on the straight line
		// between the two colors rather than anywhere in the box.
		float number = UnityEngine.Random.Range(0.0f, 1.0f); 
		value.r = color_r.Evaluate(number); 
		value.g = color_g.Evaluate(number); 
		value.b = color_b.Evaluate(number); 
		return value; 
	}

	
	/// <summary>
	/// Expects value in 0..1. Example: 0.5 becomes 32767.5, which truncates to 32767 (0x7FFF),
	/// giving byte_hi 127 and byte_lo 255.
	/// </summary>
	public virtual void convert_16to8_bit (float value)
	{
		ushort value1; 
		
		value *= 65535f; 
		value1 = (ushort)value;
		byte_hi = value1 >> 8;
		byte_lo = value1 - (byte_hi << 8); 
	}
	
	
	/// <summary>
	/// Scales by 2^23 and splits the result into three bytes. Example: 0.5 gives 4194304
	/// (0x400000), so byte_hi2 is 64 and byte_hi and byte_lo are 0. A value of 1.0 gives byte_hi2
	/// 128.
	/// </summary>
	public virtual void convert_24to8_bit (float value)
	{
		uint value1; 
		
		value *= 8388608f; 
		value1 = (uint)value;
		byte_hi2 = (int)(value1 >> 16); 
		byte_hi = (int)((value1 - ((uint)byte_hi2 << 16)) >> 8); 
		byte_lo = (int)(value1 - ((uint)byte_hi2 << 16) - ((uint)byte_hi << 8)); 
	}
	
	
	//Meshcapture
	
	public virtual int export_meshcapture ()
	{
		MeshFilter[] mesh_filter; 
		Vector3[] vertices = null; 
		Vector3 p1; 
		int[] tri = null; 
		Mesh mesh; 
		Vector3 center; 
		Vector3 normal; 
		Texture2D image; 
		Transform transform; 
		Color[] color_first; 
		int ret_value; 
		
		if (!meshcapture_tool_object)
			ret_value = -1; 
		else
		{
			mesh_filter = meshcapture_tool_object.GetComponentsInChildren<MeshFilter>(); 
			vertices = null; 
			image = new Texture2D(meshcapture_tool_image_width,meshcapture_tool_image_height); 
			meshcapture_tool_image = image; 
			Vector3[] p = new Vector3[3]; 
			tri = null; 
			mesh = null; 
			center = new Vector3(0,0,0); 
			normal = new Vector3(0,0,0); 
			transform = null; 
			image.wrapMode = TextureWrapMode.Clamp; 
			
			// Vertices are measured from the pivot if one is set, otherwise from the object's
			// position, so that point maps to the image center.
			if (meshcapture_tool_pivot)
				center = meshcapture_tool_pivot.position; 
			else
				center = meshcapture_tool_object.transform.position; 
			
			if (mesh_filter != null)
			{
				color_first = new Color[meshcapture_tool_image_width*meshcapture_tool_image_height]; 
				for (int c = 0; c < color_first.Length; c++)
					color_first[c] = meshcapture_background_color; 
				
				image.SetPixels(color_first); 
				
				// GetComponentsInChildren includes the root object, and filters with no shared
				// mesh are skipped.
				foreach (MeshFilter m in mesh_filter)
				{
					mesh = (m.GetComponent(typeof(MeshFilter)) as MeshFilter).sharedMesh;
					
					if (!mesh)
						continue; 
					
					vertices = mesh.vertices;
					tri = mesh.triangles; 
					transform = m.gameObject.transform;
					
					Vector3[] normals = mesh.normals;
					for (int i = 0; i < tri.Length/3; i++)
					{
						int p11, p22, p33; 
						
						p11 = tri[i*3+0];
						p22 = tri[i*3+1];
						p33 = tri[i*3+2];
						
						p[0] = transform.TransformPoint(vertices[p11]) - center;
						p[1] = transform.TransformPoint(vertices[p22]) - center;
						p[2] = transform.TransformPoint(vertices[p33]) - center;
		
						p1 = p[0];
						// The shade uses only the first vertex's normal, which is read from
						// mesh.normals in mesh space and is not transformed. Example: normal
						// (0,1,0) gives 1/3 of the tool color.
						normal = normals[p11];
						normal.Normalize(); 
						p1.Normalize();
						
		                color1 = meshcapture_tool_color; 
		                if (meshcapture_tool_shadows)
						{
							color1.r = Mathf.Abs((normal.x + normal.y + normal.z)/3); 
							color1.g = Mathf.Abs((normal.x + normal.y + normal.z)/3); 
							color1.b = Mathf.Abs((normal.x + normal.y + normal.z)/3); 
							color1.r = color1.r*meshcapture_tool_color.r; 
							color1.g = color1.g*meshcapture_tool_color.g; 
							color1.b = color1.b*meshcapture_tool_color.b; 
						}
						
		                      
						p[0].x = p[0].x*meshcapture_tool_scale; 
						p[0].z = p[0].z*meshcapture_tool_scale; 
						p[0].y = p[0].y*meshcapture_tool_scale;
						
						// After scaling, half the image size is added, so a point at the center
						// maps to the middle pixel. Integer division drops the half pixel for odd
						// sizes.
						p[0].x = p[0].x + meshcapture_tool_image_width/2; 
						p[0].z = p[0].z + meshcapture_tool_image_height/2; 
						p[0].y = p[0].y + meshcapture_tool_image_height/2; 
						
						p[1].x = p[1].x*meshcapture_tool_scale; 
						p[1].z = p[1].z*meshcapture_tool_scale; 
						p[1].y = p[1].y*meshcapture_tool_scale;
						
						p[1].x = p[1].x + meshcapture_tool_image_width/2; 
						p[1].z = p[1].z + meshcapture_tool_image_height/2; 
						p[1].y = p[1].y + meshcapture_tool_image_height/2; 
						
						p[2].x = p[2].x*meshcapture_tool_scale; 
						p[2].z = p[2].z*meshcapture_tool_scale; 
						p[2].y = p[2].y*meshcapture_tool_scale;
						
						p[2].x = p[2].x + meshcapture_tool_image_width/2; 
						p[2].z = p[2].z + meshcapture_tool_image_height/2; 
						p[2].y = p[2].y + meshcapture_tool_image_height/2; 
						
						int dx = 0;
						
						// Each triangle is drawn as three edges on the x/z plane, which gives a
						// view from above.
						Line(image,(int)(p[0].x-dx),(int)(p[0].z),(int)(p[1].x-dx),(int)(p[1].z),color1); 
						Line(image,(int)(p[0].x-dx),(int)(p[0].z),(int)(p[2].x-dx),(int)(p[2].z),color1); 
						Line(image,(int)(p[1].x-dx),(int)(p[1].z),(int)(p[2].x-dx),(int)(p[2].z),color1); 
					}
				}
				// Writes the four components of the converted scale into the alpha of pixels (0,0)
				// through (3,0), so the saved image also carries the scale it was drawn at.
				if (meshcapture_tool_save_scale == true)
				{
					Color scale = convert_float_to_color(meshcapture_tool_scale); 
					Color pixel; 
					
					pixel = image.GetPixel(0,0); 
					pixel[3] = scale[0]; 
					image.SetPixel(0,0,pixel); 
					pixel = image.GetPixel(1,0); 
					pixel[3] = scale[1]; 
					image.SetPixel(1,0,pixel); 
					pixel = image.GetPixel(2,0); 
					pixel[3] = scale[2]; 
					image.SetPixel(2,0,pixel); 
					pixel = image.GetPixel(3,0); 
					pixel[3] = scale[3]; 
					image.SetPixel(3,0,pixel); 
				}
				image.Apply();
			}
			ret_value = 1; 
		}
		return ret_value; 
	}
	

	/// <summary>
	/// Integer line drawing that includes both endpoints. Doubling dx and dy keeps the error term
	/// frac in whole numbers, and the longer axis steps once per pixel.
	/// </summary>
	public virtual void Line (Texture2D tex, int x0, int y0, int x1, int y1, Color col)
	{
	 	int dy = y1-y0;
	    int dx = x1-x0;
	    int stepx, stepy;
		int frac;
		 
	    if (dy < 0) { dy = -dy; stepy = -1; } 
		else { stepy = 1; }
		
	    if (dx < 0) { dx = -dx; stepx = -1; } 
		else { stepx = 1; }
		
	    dy <<= 1;
	    dx <<= 1;
		
	    tex.SetPixel(x0,y0,col);
		
	    if (dx > dy) 
		{
	        // Example: (0,0) to (4,2) gives dx 8, dy 4 and frac 0, and the loop plots (1,1),
	        // (2,1), (3,2) and (4,2) after (0,0).
	        frac = dy - (dx >> 1);
	        while (x0 != x1) 
			{
	            if (frac >= 0) 
				{
	                y0 += stepy;
	                frac -= dx;
	            }
	            x0 += stepx;
	            frac += dy;
	            tex.SetPixel(x0,y0,col);
	        }
	    }
	    else 
		{
	        frac = dx - (dy >> 1);
	        while (y0 != y1) 
			{
	            if (frac >= 0) 
				{
	                x0 += stepx; 
	                frac -= dy;
	            }
	            y0 += stepy; 
	            frac += dx;
	            tex.SetPixel(x0,y0,col);
	        }
	    }
	}

	
	/// <summary>
	/// Fills the whole texture with one SetPixels call. It does not call Apply, so the caller must
	/// apply for the change to reach the GPU.
	/// </summary>
	public virtual void texture_fill_color (Texture2D texture1, Color color)
	{
		float s = texture1.width*texture1.height; 
		Color[] c = new Color[(int)s];
		for (int i = 0; i < c.Length; i++)
			c[i] = color; 
		texture1.SetPixels(0,0,texture1.width, texture1.height,c); 
	}
	
	
	/// <summary>
	/// Resets the placed counters on the tree entries of tree-output layers in the current prelayer
	/// only.
	/// </summary>
	public virtual void tree_placed_reset ()
	{
		for (int l = 0; l < prelayer.layer.Count; l++) 
		{
			if (prelayer.layer[l].output == layer_output_enum.tree)
			{
				for (int i = 0; i < prelayer.layer[l].tree_output.tree.Count; i++) 
				{
					prelayer.layer[l].tree_output.tree[i].placed = 0; 
				}
			}
		}
	}
	
	
	/// <summary>
	/// Clears the six output flags that generate_begin reads to decide what to generate.
	/// </summary>
	public virtual void disable_outputs ()
	{
		heightmap_output = false; 
		color_output = false; 
		splat_output = false; 
		tree_output = false; 
		grass_output = false; 
		object_output = false; 
	}
	
	
	/// <summary>
	/// Returns true when any treemap entry has a map assigned and load set. The loop breaks on the
	/// first match, and an empty list returns false.
	/// </summary>
	public virtual bool check_treemap ()
	{
		int number = 0; 
		
		for (int y = 0; y < settings.treemap.Count; y++)
		{
			if (settings.treemap[y].map)
			{
				if (settings.treemap[y].load == true)
				{
					number = 1; 
					break; 
				}
			}
			number = 0; 
		}
		if (number == 1)
			return true; 
		else
			return false; 
	}
	
	
	/// <summary>
	/// Same test as check_treemap, applied to settings.grassmap.
	/// </summary>
	public virtual bool check_grassmap ()
	{
		int number = 0; 
		
		for (int y = 0; y < settings.grassmap.Count; y++)
		{
			if (settings.grassmap[y].map)
			{
				if (settings.grassmap[y].load == true)
				{
					number = 1; 
					break; 
				}
			}
			number = 0; 
		}
		if (number == 1)
			return true; 
		else
			return false; 
	}

	
	/// <summary>
	/// Return codes: -6 slice tool active without a terrain, -2 no usable terrains or nothing to
	/// generate, -3 or -5 a terrain with zero or one splat prototype, -7 fewer prototypes than the
	/// first terrain, -1 find_terrain failed, 1 started. For -3, -5 and -7, preterrain is left
	/// pointing at the terrain that failed.
	/// </summary>
	public virtual int generate_begin ()
	{
		int ret_value; 
	
		// only_heightmap is only ever set to true here and is not cleared when other outputs are
		// enabled.
		if ((heightmap_output == true) && (color_output == false) && (splat_output == false) && (tree_output == false) && (grass_output == false) && (object_output == false))
			only_heightmap = true;
		
		prelayer = prelayers[0];
		// A fixed seed makes the UnityEngine.Random draws that follow repeat from one run to the
		// next.
		UnityEngine.Random.seed = 10; 
		
	    if (settings.resolution_density == true)
	        settings.resolution_density_conversion = (1.0f/settings.resolution_density_min); 
		if ((slice_tool_active == true) && (!slice_tool_terrain))
			ret_value = -6; 
		else
		{
			//Clear variables
			prelayer.count_terrain = 0; 
			generate_world_mode = prelayers[0].prearea.active; 
			int count1 = 0; 
			for (int i = 0; i < terrains.Count; i++) 
			{
				terrains[i].index = i; 
				// index_old counts every entry visited, removed ones included, while index is the
				// position after removal. Example: for [A, B without a terrain, C], C gets index 1
				// and index_old 2.
				terrains[i].index_old = count1; 
				count1++; 
				if (!terrains[i].terrain)
				{
					terrains.RemoveAt(i);
					i--; 
				}
				else
				if (!terrains[i].terrain.terrainData)
				{
					terrains.RemoveAt(i);
					i--; 
				}
			}
			
			if (terrains.Count == 0)
				ret_value = -2; 
				else
			{
				get_terrains_position(); 					
				for (int t = 0; t < terrains.Count; t++) 
				{
					terrains[t].heightmap_resolution = terrains[t].terrain.terrainData.heightmapResolution; 
					terrains[t].splatmap_resolution = terrains[t].terrain.terrainData.alphamapResolution; 
					terrains[t].detail_resolution = terrains[t].terrain.terrainData.detailResolution; 
						
					if (terrains[t].prearea.resolution_mode == resolution_mode_enum.Automatic)
						select_automatic_step_resolution(terrains[t], terrains[t].prearea); 
					
					set_area_resolution(terrains[t], terrains[t].prearea); 
					
					// The area is snapped to its step, saved as area_old, then moved to world
					// space by the terrain's x and z, and extended by half a step at xMax and
					// yMin.
					terrains[t].prearea.round_area_to_step(terrains[t].prearea.area);
					terrains[t].prearea.area_old = terrains[t].prearea.area;	
							
					terrains[t].prearea.area.x = terrains[t].prearea.area.x + terrains[t].terrain.transform.position.x;
					terrains[t].prearea.area.y = terrains[t].prearea.area.y + terrains[t].terrain.transform.position.z;
					terrains[t].prearea.area.xMax = terrains[t].prearea.area.xMax + terrains[t].prearea.step.x/2; 
					terrains[t].prearea.area.yMin = terrains[t].prearea.area.yMin - terrains[t].prearea.step.y/2; 
					
					if (color_output == true)
					{
						terrains[t].color_length = 3; 
						terrains[t].color = new float[3]; 
						terrains[t].color_layer = new float[3]; 
					}				
				
					if (splat_output == true)
					{
						terrains[t].splat_length = terrains[t].terrain.terrainData.splatPrototypes.Length; 
						// These checks run terrain by terrain, so a failing return leaves buffers
						// already allocated for the earlier terrains.
						if ((terrains[t].splat_length == 0) && ((color_output == true) || (splat_output == true)))
						{
							preterrain = terrains[t]; 
							return -3; 
						}
						if ((terrains[t].splat_length == 1) && (splat_output == true))
						{
							preterrain = terrains[t]; 
							return -5; 
						}
						if (terrains[t].splat_length < terrains[0].splat_length)
						{
							preterrain = terrains[t]; 
							return -7; 
						}
						terrains[t].splat = new float[terrains[t].splat_length]; 
						// The layer buffer is rounded up to a multiple of four, e.g. 5 prototypes
						// give 8.
						terrains[t].splat_layer = new float[(int)(Mathf.Ceil(terrains[t].splat_length/4f)*4f)]; 
					}
					
					if (button_export == true)
					{
						if (!export_texture)
						{
							export_texture = new Texture2D((int)terrains[0].prearea.resolution, (int)terrains[0].prearea.resolution, TextureFormat.RGB24, false);	
						}
					}

					if (grass_output == true)
					{
						terrains[t].grass = new float[terrains[t].terrain.terrainData.detailPrototypes.Length]; 
					}
					
				}
					
				// The shared heights and grass buffers are sized from the first terrain only.
				if (heightmap_output == true)
					heights = new float[terrains[0].terrain.terrainData.heightmapResolution, terrains[0].terrain.terrainData.heightmapResolution]; 					
				
				if (grass_output == true)
				{
					grass_detail = new detail_class[terrains[0].terrain.terrainData.detailPrototypes.Length];  
					for (int j = 0; j < grass_detail.Length; j++)
					{
						grass_detail[j] = new detail_class(); 
						grass_detail[j].detail = new int[(int)terrains[0].detail_resolution, (int)terrains[0].detail_resolution]; 
					}
		
					grass_resolution_old = (int)terrains[0].detail_resolution; 
				}				
				
				if (find_terrain(true) == false)
					ret_value = -1; 
					else
				{	
					preterrain = terrains[prelayer.count_terrain]; 
					generate_pause = false; 
					prelayer_stack.Add(0); 
					link_placed_reference(); 
			
					loop_prelayer("(gfc)(slv)(ocr)(asr)(cpo)(ias)(eho)(st)(cmn)(ed)", 0, false);
					// heightmap_output is kept only when heightmap_output_layer is true after
					// loop_prelayer has run.
					if (heightmap_output_layer == false)
						heightmap_output = false; 
					if (prelayer.layer.Count == 0)
					{
						// With no layers, generation goes on only if tree output has a loaded
						// treemap or grass output has a loaded grassmap. The stack entry and
						// link_placed_reference call made above stay in effect on this -2 return.
						if (!((tree_output == true) && (check_treemap() == true) ||
							(grass_output == true) && (check_grassmap() == true)))
						{
							return -2; 
						}
					}
					if (prelayers.Count > 1)
						area_stack_enabled = true; 
					generate_time_start = Time.realtimeSinceStartup;
					generate_time = 0;
					tree_number = 0;
					auto_speed_time = Time.realtimeSinceStartup;
					generate_terrain_start();
					generate = true; 
					ret_value = 1; 
				}
			}
		}
		return ret_value; 
	}

	
	/// <summary>
	/// Picks the largest resolution among the enabled outputs and records its kind in
	/// prearea.resolution_mode. The comparisons are strict, so on a tie the earlier kind wins.
	/// Example: a heightmap of 513 and splatmap of 512 give Heightmap, unless grass output with a
	/// detail resolution of 1024 gives Detailmap.
	/// </summary>
	public virtual void select_automatic_step_resolution (terrain_class preterrain1, area_class prearea)
	{
		int select_step = 0; 
		
		if ((preterrain1.terrain.terrainData.heightmapResolution > select_step) && (heightmap_output == true))
		{
			select_step = preterrain1.terrain.terrainData.heightmapResolution; 
			prearea.resolution_mode = resolution_mode_enum.Heightmap; 
		}
		if (preterrain1.terrain.terrainData.alphamapResolution > select_step)
		if ((color_output == true) || (splat_output == true))
		{
			select_step = preterrain1.terrain.terrainData.alphamapResolution; 
			prearea.resolution_mode = resolution_mode_enum.Splatmap; 
		}
		if ((preterrain1.terrain.terrainData.detailResolution > select_step) && (grass_output == true))
		{
			select_step = preterrain1.terrain.terrainData.detailResolution; 
			prearea.resolution_mode = resolution_mode_enum.Detailmap; 
		}
		if ((prearea.tree_resolution > select_step) && (tree_output == true) && (prearea.tree_resolution_active == true))
		{
			select_step = prearea.tree_resolution; 
			prearea.resolution_mode = resolution_mode_enum.Tree; 
		}
		if ((prearea.object_resolution > select_step) && (object_output == true) && (prearea.object_resolution_active == true))
		{
			select_step = prearea.object_resolution; 
			prearea.resolution_mode = resolution_mode_enum.Object; 
		}
		if (select_step == 0) //this is the worst case, if few tools have clash output settings
		{
			select_step = 4;  
			prearea.resolution_mode = resolution_mode_enum.Detailmap; 
		}
	}
		
	
	/// <summary>
	/// Outside world mode, prelayer takes the current terrain's area and only that terrain is
	/// marked on_row. Processing then begins at the area's yMax edge.
	/// </summary>
	public virtual void generate_terrain_start ()
	{	
		if (generate_world_mode == false)
		{
			prelayer.prearea = preterrain.prearea; 
			for (int i = 0; i < terrains.Count; i++) 
				terrains[i].on_row = false; 
			preterrain.on_row = true; 
		}
				
		prelayer.y = prelayer.prearea.area.yMax;
		select_image_prelayer(); 
		
		// Two bytes per heightmap sample, e.g. a resolution of 513 gives 513*513*2 = 526,338
		// bytes.
		if ((button_export == true) && (heightmap_output == true))
			export_bytes = new byte[(int)(Mathf.Pow(preterrain.terrain.terrainData.heightmapResolution, 2f)*2)]; 
	}
	
		
		
}
