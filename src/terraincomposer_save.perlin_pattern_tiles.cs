/*
 * Builds terrain data in several ways. It generates multi-octave Perlin noise either as a grey
 * image for a preview or output texture, or as 16-bit raw heightmap bytes. It stamps randomly
 * chosen, rotated and scaled tiles from pattern textures onto an output texture.
 * generate_pattern_start resets the shared pattern_tool state once, then each generate_pattern
 * call runs pick_pattern and then draw_pattern on pattern_tool.current_pattern. The remaining
 * methods place objects along a line, normalize splat weights, measure slope across neighbouring
 * terrain tiles, look terrains up by position, tile or name, and format times.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

using System.Collections.Generic;

public partial class terraincomposer_save : MonoBehaviour
{
  /// <summary>
  /// Image mode walks the full resolution in steps of ratio, so it fills exactly preview_resolution
  /// squared pixels. Raw mode samples every integer point and writes two bytes per sample. Any
  /// other mode does nothing.
  /// </summary>
  public virtual void create_perlin(int preview_resolution, int resolution, export_mode_enum mode, bool save)
  {
     // For example, resolution 512 and preview_resolution 128 give ratio 4, so x takes the values
     // 0, 4, … 508 and maps to pixel columns 0 to 127.
     float ratio = (resolution*1f) / (preview_resolution*1f);

     int Octave;
     float y;
     float x;
     float amp;

     int rtotal = preview_resolution * preview_resolution;

     int index;

     // Coordinates are divided by frequency, so a larger value samples the noise more slowly and
     // gives broader features.
     float frequency = heightmap_tool.perlin.frequency;
     Color[] pixels = null;

     if (mode == export_mode_enum.Image)
     {
         if (mode == export_mode_enum.Image) pixels = new Color[rtotal];
        Color color = new Color();

        y = 0;
        while (y < resolution) {
            x = 0;
            while (x < resolution) {
                // The -resolution/2 term uses integer division and centres the area on zero. The
                // offset plus 5000 is scaled by frequency, so after the division by frequency it
                // shifts the sample point by exactly that many noise units.
                color[0] = Mathf.PerlinNoise((-resolution / 2 + x + frequency * (heightmap_tool.perlin.offset.x + 5000)) / frequency, (-resolution / 2 + y + frequency * (heightmap_tool.perlin.offset.y + 5000)) / frequency);

                amp = 2;

                // Each extra octave divides frequency by amp, which doubles the sampling rate. It
                // also recentres the noise on zero by subtracting 0.5 and weights the result by
                // 1/amp. With 3 octaves, the octave terms are (n-0.5)/2 and (n-0.5)/4.
                for(Octave = 1; Octave < heightmap_tool.perlin.octaves; Octave++) {
                    color[0] += ( Mathf.PerlinNoise((-resolution / 2 + x + frequency * (heightmap_tool.perlin.offset.x + 5000)) / (frequency / amp), (-resolution / 2 + y + frequency * (heightmap_tool.perlin.offset.y + 5000)) / (frequency / amp)) - 0.5f) / amp;

                    amp = amp * 2;
                }

                // The summed noise goes through the user precurve, and the result is copied to
                // green and blue, so the pixel is grey.
                color[0] = heightmap_tool.perlin.precurve.curve.Evaluate(color[0]);
                color[1] = color[0];
                color[2] = color[0];

                // The row-major index uses the preview grid. For example, with ratio 4 and
                // preview_resolution 128, x 8 and y 4 give 2 + 1*128 = 130.
                index = (int)(x/ratio + y/ratio * preview_resolution);

                // Accumulated float steps can round the index past the end, so it is clamped to
                // the last pixel.
                if (index > rtotal-1) index = rtotal-1;

                pixels[index] = color;

                x = x + ratio;
            }
            y = y + ratio;
        }



        // SetPixels needs the array length to match the texture, so output_texture is resized
        // first. preview_texture is not resized here and must already be preview_resolution
        // square.
        if (save)
        {
            // pixels holds preview_resolution squared entries, so the texture takes that size.
            if (preview_resolution != heightmap_tool.output_texture.width) heightmap_tool.output_texture.Resize(preview_resolution, preview_resolution);


            heightmap_tool.output_texture.SetPixels(pixels);
            // Apply uploads the pixels that SetPixels changed.
            heightmap_tool.output_texture.Apply();
        }
        else
         {
            heightmap_tool.preview_texture.SetPixels(pixels);
            heightmap_tool.preview_texture.Apply();
         }
     }
     else if (mode == export_mode_enum.Raw)
     {
        if (save)
        {
           // The buffer holds two bytes for each of the resolution squared samples.
           heightmap_tool.raw_save_file.bytes = new byte[resolution * resolution*2];

           int first = 0;
           int second = 0;

           int firstpart = 0;
           int secondpart = 0;
           int rindex = 0;

           ushort bigbit;

           float height;

           // The Mac and Windows branches differ only in byte order: Mac writes the high byte
           // first, and Windows writes the low byte first. The outer loop runs over x, so
           // consecutive sample pairs advance along y.
           if (heightmap_tool.raw_save_file.mode == raw_mode_enum.Mac)
           {
              for (x = 0; x < resolution; x = x + 1)
                for (y = 0; y < resolution; y = y + 1)
                {
                    // Unlike the image path, these samples are not centred. The offset is shifted
                    // by 1000000, and each integer x and y is used directly.
                    height = Mathf.PerlinNoise((x + heightmap_tool.perlin.offset.x + 1000000) / frequency, (y + heightmap_tool.perlin.offset.y + 1000000) / frequency);

                    amp = 2;

                    for (Octave = 1; Octave < heightmap_tool.perlin.octaves; Octave++)
                    {
                        height += (Mathf.PerlinNoise((x + heightmap_tool.perlin.offset.x + 1000000) / (frequency / amp), (y + heightmap_tool.perlin.offset.y + 1000000) / (frequency / amp))-0.5f) / amp;

                        amp = amp * 2;
                    }

                    // The curve result is scaled to the 16-bit range and clamped, because the
                    // curve output may fall outside 0 to 1.
                    height = heightmap_tool.perlin.precurve.curve.Evaluate(height) * 65535;
                    if (height < 0) height = 0;
                    if (height > 65535) height = 65535;

                    bigbit = (ushort)height;

                    // Splits the value into high and low bytes. For example, 4660 gives firstpart
                    // 18 and secondpart 4660 - 4608 = 52.
                    firstpart = bigbit >> 8;
                    secondpart = bigbit - (firstpart << 8);

                    heightmap_tool.raw_save_file.bytes[rindex++] = (byte)firstpart;
                    heightmap_tool.raw_save_file.bytes[rindex++] = (byte)secondpart;
                 }
            }
           else if (heightmap_tool.raw_save_file.mode == raw_mode_enum.Windows)
           {
              for (x = 0; x < resolution; x = x + 1)
                for (y = 0; y < resolution; y = y + 1)
                {
                    height = Mathf.PerlinNoise((x + heightmap_tool.perlin.offset.x + 1000000) / frequency, (y + heightmap_tool.perlin.offset.y + 1000000) / frequency);

                    amp = 2;

                    for (Octave = 1; Octave < heightmap_tool.perlin.octaves; Octave++)
                    {
                        height += (Mathf.PerlinNoise((x + heightmap_tool.perlin.offset.x + 1000000) / (frequency / amp), (y + heightmap_tool.perlin.offset.y + 1000000) / (frequency / amp)) - 0.5f) / amp;

                        amp = amp * 2;
                    }

                    height = heightmap_tool.perlin.precurve.curve.Evaluate(height) * 65535;
                    if (height < 0) height = 0;
                    if (height > 65535) height = 65535;

                    bigbit = (ushort)height;

                    firstpart = bigbit >> 8;
                    secondpart = bigbit - (firstpart << 8);

                    // Little-endian order: the low byte comes before the high byte.
                    heightmap_tool.raw_save_file.bytes[rindex++] = (byte)secondpart;
                    heightmap_tool.raw_save_file.bytes[rindex++] = (byte)firstpart;
                }
            }
        }
     }
  }


  // Creates space and initializes textures and variables required by generate_pattern
  public virtual bool generate_pattern_start()
  {
     int x, y;

     
     // Clear the outputed textures
     if (pattern_tool.clear)
     {
        // Writes black into every pixel with SetPixel. Apply is not called here.
        for (y = 0; y < pattern_tool.output_texture.height; y++)
          for (x = 0; x < pattern_tool.output_texture.width; x++)
            pattern_tool.output_texture.SetPixel(x, y, new Color(0, 0, 0));
     }

     // place_total is rebuilt as the sum of every pattern's place_max.
     pattern_tool.place_total = 0;

     for (int i = 0; i < pattern_tool.patterns.Count; i++)
     {
        // Returns at the first pattern that has no input texture, so patterns before it have
        // already been reset and later ones have not.
        if (!pattern_tool.patterns[i].input_texture)
        {
           return false;
        }

        // Useful settings
        pattern_tool.patterns[i].pattern_placed.Clear();
        // Clearing pattern_placed and placed_max lets generate_pattern and pick_pattern treat the
        // pattern as available again.
        pattern_tool.patterns[i].placed_max = false;
         
        pattern_tool.place_total = pattern_tool.place_total + pattern_tool.patterns[i].place_max;

        // Calculate the pattern's width's and height's
        pattern_tool.patterns[i].width = pattern_tool.patterns[i].input_texture.width/pattern_tool.patterns[i].count_x;
        // The tile size uses integer division of the sheet by the grid count. For example, a
        // 512-wide texture with count_x 3 gives tiles 170 wide.
        pattern_tool.patterns[i].height = pattern_tool.patterns[i].input_texture.height/pattern_tool.patterns[i].count_y;
     }

     return true;
  }

  // Executes the pattern generation and places each of the patterns with desired amount of times in the outputed texture
  public virtual bool generate_pattern()
  {
     // Each call places at most one tile. finished stays true only when every active pattern has
     // placed_max set, so the caller repeats the call until it returns true.
     bool finished = true;

     // Pick a random pattern
     pick_pattern();

     // Pick a position and draw the pattern
     draw_pattern();

     // Reasons for false
     for (int i = 0; i < pattern_tool.patterns.Count; i++)
        if (!pattern_tool.patterns[i].placed_max  && pattern_tool.patterns[i].active) finished = false;


     return finished;
  }

  // Picks a random pattern, random tile and random rotation
  public virtual void pick_pattern()
  {
      int i;

      // Retries random indices until it finds an active pattern that is not maxed. It must only be
      // called while such a pattern exists, because the loop has no other exit.
      while (true)
      {
         i = Random.Range(0, pattern_tool.patterns.Count);
         if (!pattern_tool.patterns[i].placed_max  && pattern_tool.patterns[i].active)
            break;
      }

      // The chosen pattern becomes pattern_tool.current_pattern, which draw_pattern reads next.
      pattern_tool.current_pattern = pattern_tool.patterns[i];
   
      // Pick a random tile, rotation, scale

      pattern_tool.current_pattern.current_x = Random.Range(0, pattern_tool.current_pattern.count_x);
      pattern_tool.current_pattern.current_y = Random.Range(0, pattern_tool.current_pattern.count_y);

      // The rotation is drawn between rotation_start and rotation_end and later passed to
      // calc_rotation_pixel.
      pattern_tool.current_pattern.rotation = Random.Range(pattern_tool.current_pattern.rotation_start, pattern_tool.current_pattern.rotation_end);

      // Calculate the starting points of the tile and also its center offset
      pattern_tool.current_pattern.width2 = pattern_tool.current_pattern.width / 2;
      pattern_tool.current_pattern.height2 = pattern_tool.current_pattern.height / 2;
      pattern_tool.current_pattern.start_x = pattern_tool.current_pattern.current_x * pattern_tool.current_pattern.width;
      pattern_tool.current_pattern.start_y = pattern_tool.current_pattern.current_y * pattern_tool.current_pattern.height;
   
      // scale.x is the reciprocal of the random factor. draw_pattern steps through the source by
      // scale.x but advances the output by 1 per step, so a factor of 2 gives steps of 0.5 and
      // draws the tile twice as large.
      pattern_tool.current_pattern.scale.x = 1/(Random.Range(pattern_tool.current_pattern.scale_start.x, pattern_tool.current_pattern.scale_end.x));

      float start  =pattern_tool.current_pattern.scale_end.x - pattern_tool.current_pattern.scale_start.x;
      float start1 =pattern_tool.current_pattern.scale.x     - pattern_tool.current_pattern.scale_start.x;
      float startper = start1/start * 100;

      // y takes the same scale as x, so every stamp is scaled uniformly.
      pattern_tool.current_pattern.scale.y = pattern_tool.current_pattern.scale.x;

      float x = pattern_tool.current_pattern.scale_end.y - pattern_tool.current_pattern.scale_start.y;
      float x1 = pattern_tool.current_pattern.scale.y - pattern_tool.current_pattern.scale_start.y;
      float xper = x1 / x * 100;

      float sizeper = Mathf.Abs(startper - xper);
   }

  // Main part; Transposes the pattern in texture space
  public virtual void draw_pattern()
  {
      // If patterns are maxed, give up
      if (pattern_tool.current_pattern.pattern_placed.Count >= pattern_tool.current_pattern.place_max)
      {
         // The call that finds the limit already reached only sets the flag and draws nothing. A
         // pattern is therefore flagged one call after its last placement.
         pattern_tool.current_pattern.placed_max = true;
         return;
      }
       
      Vector2 position;
      Color pixel;
      Color oldpixel;

      Vector2 newposition;
      Vector2 newposition2;

      bool color_condition = false;
      
      // Functionality

      // Find Start position
      position.x = Random.Range(0-pattern_tool.current_pattern.width, pattern_tool.output_texture.width);
      position.y = Random.Range(0-pattern_tool.current_pattern.height, pattern_tool.output_texture.height);

      float x;
      float y;
      float angle = pattern_tool.current_pattern.rotation;
      
      // Find Colors, compare them with old pixels and set them
      for (y = 0; y < pattern_tool.current_pattern.height + pattern_tool.current_pattern.height2; y = y + pattern_tool.current_pattern.scale.y)
      {
            for (x = 0; x < (pattern_tool.current_pattern.width + pattern_tool.current_pattern.width2); x = x + pattern_tool.current_pattern.scale.x)
            {
                newposition2.x = x / pattern_tool.current_pattern.scale.x + position.x;
                newposition2.y = y / pattern_tool.current_pattern.scale.y + position.y;

                // Output pixels are bounded by output_resolution, not by the texture's own width
                // and height.
                if (newposition2.x >= pattern_tool.output_resolution.x || 
                    newposition2.y >= pattern_tool.output_resolution.y ||
                    newposition2.x < 0 || 
                    newposition2.y < 0)
                continue;

                newposition.x = x + pattern_tool.current_pattern.start_x - (pattern_tool.current_pattern.width2) / 2;
                newposition.y = y + pattern_tool.current_pattern.start_y  - (pattern_tool.current_pattern.height2)  / 2;
                // The shifted point, the tile centre in the sheet and the rotation are passed to
                // calc_rotation_pixel. Its result is the source pixel that is read.
                newposition = calc_rotation_pixel(newposition.x, newposition.y, pattern_tool.current_pattern.start_x + pattern_tool.current_pattern.width/ 2, pattern_tool.current_pattern.start_y  + pattern_tool.current_pattern.height / 2, pattern_tool.current_pattern.rotation);

                // Rejects rotated points outside the chosen tile, so neighbouring tiles in the
                // sheet do not bleed in.
                if (newposition.x - (pattern_tool.current_pattern.start_x) < 0 ||
                    newposition.x - (pattern_tool.current_pattern.start_x) > pattern_tool.current_pattern.width ||
                    newposition.y - (pattern_tool.current_pattern.start_y ) < 0 ||
                    newposition.y - (pattern_tool.current_pattern.start_y ) > pattern_tool.current_pattern.height)
                continue;

                // Get Pixel and color it
                pixel = pattern_tool.current_pattern.input_texture.GetPixel((int)newposition.x, (int)newposition.y) * pattern_tool.current_pattern.color;
                // Strength scales only red, green and blue. Alpha keeps the tinted value.
                pixel[0] = pixel[0]*pattern_tool.current_pattern.strength;
                pixel[1] = pixel[1]*pattern_tool.current_pattern.strength;
                pixel[2] = pixel[2]*pattern_tool.current_pattern.strength;

                oldpixel = pattern_tool.output_texture.GetPixel((int)newposition2.x, (int)newposition2.y);

                // If color range present
                color_condition = false;
                // The pixel is written only if some range matches, or if some inverted range does
                // not match. With an empty range list, nothing is written. For example, a single
                // inverted range of pure black accepts every pixel that is not black.
                for (int i = 0; i < pattern_tool.current_pattern.precolor_range.color_range.Count; i++)
                {
                    if (color_in_range(pixel, pattern_tool.current_pattern.precolor_range.color_range[i].color_start, pattern_tool.current_pattern.precolor_range.color_range[i].color_end))
                    {
                        if (!pattern_tool.current_pattern.precolor_range.color_range[i].invert) color_condition = true;
                    }
                    else if (pattern_tool.current_pattern.precolor_range.color_range[i].invert) color_condition = true;
                }

                // Condition
                switch (pattern_tool.current_pattern.output)
                {
                    case condition_output_enum.add: pixel = pixel + oldpixel; break;
                    case condition_output_enum.subtract: pixel = oldpixel - pixel; break;
                    case condition_output_enum.change: break;
                    case condition_output_enum.multiply: pixel = oldpixel * pixel; break;
                    case condition_output_enum.devide: pixel[0] = oldpixel[0] / pixel[0]; pixel[1] = oldpixel[1] / pixel[1]; pixel[2] = oldpixel[2] / pixel[2]; break;
                    case condition_output_enum.difference: pixel[0] = Mathf.Abs(oldpixel[0] - pixel[0]); pixel[1] = Mathf.Abs(oldpixel[1] - pixel[1]); pixel[2] = Mathf.Abs(oldpixel[2] - pixel[2]); break;
                    case condition_output_enum.average: pixel = (pixel + oldpixel) / 2; break;
                    case condition_output_enum.max: if (pixel[0] < oldpixel[0] && pixel[1] < oldpixel[1] && pixel[2] < oldpixel[2]) color_condition = false; break;
                }

                // The write happens only when the colour condition holds. Afterwards the position
                // is added to pattern_placed even if nothing was written, and that count is what
                // place_max limits.
                if (color_condition)
                      pattern_tool.output_texture.SetPixel((int)newposition2.x, (int)newposition2.y, pixel);
            }
      }

      // Add to the list, as this position has been used
      pattern_tool.current_pattern.pattern_placed.Add(position);
  }

  /// <summary>
  /// The int cast truncates toward zero, so -1.5 gives -1.
  /// </summary>
  public virtual float calc_floor(float number)
  {
      int output = (int)number;
      return output;
  }

  /// <summary>
  /// Calls erosion on every live entry. Entries whose Unity object is null or destroyed are removed
  /// instead.
  /// </summary>
  public virtual void erosion_alive()
  {
     for (int i = 0; i < erosion_list.Count; i++)
     {
        if (erosion_list[i])
        {
           erosion_list[i].erosion();
        }
        else
        {
           // Stepping i back keeps the element that shifts into slot i from being skipped.
           erosion_list.RemoveAt(i); i--;
        }
     }
  }

  // - NORMAL
  public virtual void create_object_line(object_output_class object_output)
  {
      // o is a temporary cursor that walks from point to point along the first line of the first
      // placed reference. Copies of the first object are dropped along it, spaced mesh_size.x*2
      // apart.
      GameObject o = new GameObject();
      Transform t = o.transform;
      
      float distance;
      int number;
    
      GameObject new_object = null;

      //Path should have at least 2 points
      
      Vector3 point1;
      Vector3 point2;

      for (int i = 0; i < object_output.placed_reference.line_placement.line_list[0].points.Count-1; i++)
      {
        // Get the first point of the path and the second. If the first point is the last point then connect it to the first
        if (i == object_output.placed_reference.line_placement.line_list[0].points.Count-1) point2 = object_output.placed_reference.line_placement.line_list[0].points[0];
        else point2 = object_output.placed_reference.line_placement.line_list[0].points[i+1];
        // The cursor is set to the first point only on the first segment. Later segments continue
        // from where the cursor stopped, so any leftover distance carries over.
        if (i == 0) t.position = object_output.placed_reference.line_placement.line_list[0].points[0];

        // Calculate the distance between them
        distance = Vector3.Distance(t.position, point2);

        // Calculate the number we need to place the mesh
        number = (int)(distance / (object_output.placed_reference.@object[0].mesh_size.x*2));

        // Rotate the placer mesh
        t.rotation = Quaternion.LookRotation(point2 - t.position);

        // number truncates distance over the spacing. For example, a distance of 25 with
        // mesh_size.x 5 places 2 objects and moves the cursor 20.
        for (int i2 = 0; i2 < number; i2++)
        {
            // The terrain under the cursor (the first where there is none), and its world height.
            Terrain terrain1 = terrains[Mathf.Max(find_terrain_by_position(t.position), 0)].terrain;
            // Adds the terrain's own y because SampleHeight returns a height relative to the
            // terrain, and the cursor is placed in world space.
            float heightoffset = terrain1.SampleHeight(t.position) + terrain1.transform.position.y;

            t.position = new Vector3(t.position.x, heightoffset, t.position.z);

            new_object = Instantiate(object_output.placed_reference.@object[0].object1, t.position, t.rotation) as GameObject;
            // Each copy is pushed forward half a spacing so it sits in the middle of its slot. It
            // is then turned 90 degrees about Y and parented.
            new_object.transform.position = new_object.transform.position + new_object.transform.forward * object_output.placed_reference.@object[0].mesh_size.x;
            new_object.transform.Rotate(0, 90, 0);
            new_object.transform.parent = object_output.placed_reference.@object[0].parent;
            t.position = t.position + t.forward * (object_output.placed_reference.@object[0].mesh_size.x*2);
        }
     }

     // The cursor object is only a helper, so it is destroyed once all copies are placed.
     DestroyImmediate(t.gameObject);
  }

  /// <summary>
  /// Scales each alphamap cell so its layer weights add up to 1, e.g. weights 0.2 and 0.6 become
  /// 0.25 and 0.75. A cell whose weights are all zero stays as it is.
  /// </summary>
  public virtual void normalize_splat(terrain_class preterrain1)
  {
     // length is the layer count and must match the third dimension of the alphamap array.
     int length = preterrain1.terrain.terrainData.splatPrototypes.Length;
     // The map is kept in preterrain1.map and written back whole at the end.
     preterrain1.map = preterrain1.terrain.terrainData.GetAlphamaps(0, 0, preterrain1.terrain.terrainData.alphamapResolution, preterrain1.terrain.terrainData.alphamapResolution);

     float total;

     // Normalize all splatmap values correctly
     for (int i = 0; i < preterrain1.terrain.terrainData.alphamapResolution; i++)
     {
        for (int i2 = 0; i2 < preterrain1.terrain.terrainData.alphamapResolution; i2++)
        {
            total = 0;
            for (int i3 = 0; i3 < length; i3++) total = total + preterrain1.map[i2, i, i3];
            if (total > 0) for (int i3 = 0; i3 < length; i3++) preterrain1.map[i2, i, i3] = preterrain1.map[i2, i, i3] / total;
        }
     }

     preterrain1.terrain.terrainData.SetAlphamaps(0, 0, preterrain1.map);
  }
  
  // - Others
  public virtual float calc_terrain_angle(terrain_class preterrain1, float x, float y, int smooth)
  {
     Vector3 size = preterrain1.terrain.terrainData.size;
     float resolution = preterrain1.terrain.terrainData.heightmapResolution;

     // unit is the world size of one heightmap step. For example, size.x 1000 with resolution 513
     // gives about 1.95, so x 500 maps to sample 256. y is also divided by this x-based unit.
     float unit = (size.x / (resolution - 1));


     short offset1x = (short)(x / unit);
     short offset1y = (short)(y / unit);

     bool tile_change = false;

     // Corners 1 and 2 sit smooth samples above the centre, and 3 and 4 sit below it. Corners 1
     // and 3 are to the left, and 2 and 4 to the right.
     short square1x = (short)(offset1x - smooth - 0);
     short square1y = (short)(offset1y + smooth - 0);
     short terrain1x = (short)preterrain1.tile_x;
     short terrain1y = (short)preterrain1.tile_z;


     short square2x = (short)(offset1x + smooth - 0);
     short square2y = (short)(offset1y + smooth - 0);
     short terrain2x = terrain1x;
     short terrain2y = terrain1y;
     

     short square3x = (short)(offset1x - smooth - 0);
     short square3y = (short)(offset1y - smooth - 0);
     short terrain3x = terrain1x;
     short terrain3y = terrain1y;

     short square4x = (short)(offset1x + smooth - 0);
     short square4y = (short)(offset1y - smooth - 0);
     short terrain4x = terrain1x;
     short terrain4y = terrain1y;

     // Left corners that fall off the tile move into the left neighbour with wrapped indices. For
     // example, with resolution 513, offset 2 and smooth 4, square1x becomes 512 - 2 = 510. On the
     // grid's outer edge, the whole square shifts inward instead, keeping its width of 2*smooth.
     if (square1x < 0)
     {
        if (preterrain1.tile_x > 0)
        {
           terrain1x = (short)(terrain1x - 1);
           terrain3x = (short)(terrain3x - 1);
           square1x = (short)(resolution - 1 + square1x);
           square3x = (short)square1x;

           tile_change = true;
         }
        else
        {
           square2x = (short)(square2x - square1x);
           square4x = (short)square2x;
           square1x = 0;
           square3x = (short)square1x;
        }
     }
     else if (square2x > resolution-1)
     {
        if (preterrain1.tile_x < preterrain1.tiles.x-1)
        {
           terrain2x = (short)(terrain2x + 1);
           terrain4x = (short)(terrain4x + 1);
           square2x = (short)(square2x - (resolution - 1));
           square4x = (short)square2x;

           tile_change = true;
        }
        else
        {
           square1x = (short)(square1x - (square2x - (resolution - 1)));
           square3x = (short)square1x;
           square2x = (short)(resolution - 1);
           square4x = (short)square2x;
        }
        
     }

     // Applies the same neighbour-or-shift handling along the z tiles for the rows below and
     // above.
     if (square3y < 0)
     {
        if (preterrain1.tile_z > 0)
        {
           terrain3y = (short)(terrain3y - 1);
           terrain4y = (short)(terrain4y - 1);
           square3y = (short)(resolution - 1 + square3y);
           square4y = (short)square3y;
           tile_change = true;
        }
        else
        {
           square1y = (short)(square1y - square3y);
           square2y = (short)square1y;
           square3y = 0;
           square4y = (short)square3y;
        }
     }
     else if (square1y > resolution - 1)
     {
        if (preterrain1.tile_z < preterrain1.tiles.y - 1)
        {
           terrain1y = (short)(terrain1y + 1);
           terrain2y = (short)(terrain2y + 1);
           square1y = (short)(square1y - (resolution - 1));
           square2y = (short)square1y;
           tile_change = true;
        }
        else
        {
           square3y = (short)(square3y - (square1y - (resolution - 1)));
           square4y = (short)square3y;
           square1y = (short)(resolution - 1);
           square2y = (short)square1y;
        }
     }

     float height1;
     float height2;
     float height3;
     float height4;

     // When any corner moved to a neighbour, all four heights are read through find_terrain by
     // tile coordinates. Otherwise they come straight from this terrain.
     if (tile_change)
     {
        height1 = terrains[find_terrain(terrain1x, terrain1y)].terrain.terrainData.GetHeight(square1x, square1y);
        height2 = terrains[find_terrain(terrain2x, terrain2y)].terrain.terrainData.GetHeight(square2x, square2y);
        height3 = terrains[find_terrain(terrain3x, terrain3y)].terrain.terrainData.GetHeight(square3x, square3y);
        height4 = terrains[find_terrain(terrain4x, terrain4y)].terrain.terrainData.GetHeight(square4x, square4y);
     }
     else
     {
        height1 = preterrain1.terrain.terrainData.GetHeight(square1x, square1y);
        height2 = preterrain1.terrain.terrainData.GetHeight(square2x, square2y);
        height3 = preterrain1.terrain.terrainData.GetHeight(square3x, square3y);
        height4 = preterrain1.terrain.terrainData.GetHeight(square4x, square4y);
     }

     // Find Highest value and Lowest Value
     float Min;
     float Max;
     
     if (height1 > height2)
     {
        Min = height2; 
        Max = height1;
     }
     else
     {
        Min = height1;
        Max = height2;
     }

     if (height3 < Min) Min = height3;
     if (height4 < Min) Min = height4;

     if (height3 > Max) Max = height3;
     if (height4 > Max) Max = height4;

     // Rounds the height spread to steps of 1/(101 - round_angle). For example, round_angle 1
     // gives steps of 0.01, and round_angle 100 gives whole units.
     float height_dif = Mathf.Round((Max - Min) * (101 - settings.round_angle)) / (101 - settings.round_angle);
     float range = (size.x / resolution) * (smooth * 2f + 1);
     
     // The slope is the arctangent of rise over run, multiplied by Rad2Deg. For example, a spread
     // of 10 over a range of 30 gives about 18.4.
     float output = Mathf.Atan(height_dif / range) * Rad2Deg;
     
     return output;
  }

  /// <summary>
  /// Compares world x and z with each terrain's rect. It returns the first match or -1, and
  /// create_object_line clamps -1 to 0.
  /// </summary>
  public virtual int find_terrain_by_position(Vector3 position)
  {
      for (int i = 0; i < terrains.Count; i++)
         if (terrains[i].rect.Contains(new Vector2(position.x, position.z))) return i;

      return -1;
  }

  /// <summary>
  /// When no terrain has the tile, the message and the tile reset of script_base happen only once,
  /// guarded by generate_error. It then returns 0, so callers read the first terrain.
  /// </summary>
  public virtual int find_terrain(int tile_x, int tile_y)
  {
      for (int i = 0; i < terrains.Count; i++)
         if (terrains[i].tile_x == tile_x && terrains[i].tile_z == tile_y) return i;

     if (!generate_error)
     {
        Debug.Log("The order of the terrains has been changed! If you have more terrains please shift click <Fit All> in Terrain List -> Data -> Size.");
        generate_error = true;

        reset_terrains_tiles(script_base);
     }

      return 0;
  }

  public virtual void calc_terrain_needed_tiles()
  {
      // For example, terrain_tiles 3 with 4 existing terrains gives 9 - 3 = 6.
      terrain_instances = (int)(Mathf.Pow(terrain_tiles, 2) - (terrains.Count - 1));
  }

  public virtual void calc_terrain_one_more_tile()
  {
      // Grows the grid to one more than the first terrain's tile count per side.
      terrain_tiles = (int)terrains[0].tiles.x + 1;

      calc_terrain_needed_tiles();
  }

  public virtual tile_class calc_terrain_tile(int terrain_index, tile_class tiles)
  {
      tile_class tile = new tile_class();

      // Row-major split: index 7 with tiles.x 3 gives y 2 and x 1.
      tile.y = terrain_index / tiles.x;
      tile.x = terrain_index - (tile.y * tiles.x);

      return tile;
  }

  public virtual int calc_terrain_index2(tile_class tile, tile_class tiles)
  {
        // The inverse of calc_terrain_tile: 1 + 2*3 = 7.
        return tile.x + (tile.y * tiles.x);
  }

  public virtual int find_terrain_by_name(Terrain terrain)
  {
      // Returns the first entry whose terrain has the same name, skipping entries without a
      // terrain, or -1.
      string terrain_name = terrain.name;

      for (int i = 0; i < terrains.Count; i++)
         if (terrains[i].terrain && terrains[i].terrain.name == terrain_name) return i;

      return -1;
  }

    // Function: Fit all
    public virtual void reset_terrains_tiles(terraincomposer_save script_save)
    {
        // Loops over this object's terrain count but writes to script_save's list, so that list
        // needs at least as many entries. Every terrain becomes a single tile at 0, 0.
        for (int i = 0; i < terrains.Count; i++)
        {
            {
                script_save.terrains[i].tiles = new Vector2(1, 1);
                script_save.terrains[i].tile_x = 0;
                script_save.terrains[i].tile_z = 0;
            }
        }
    }

  /// <summary>
  /// Under a minute, the result is seconds with two decimals, such as "42.50". Otherwise it is
  /// min:ss, with hundredths added when display_seconds is set; for example, 125.678 gives "2:05"
  /// or "2:05.67", truncated rather than rounded.
  /// </summary>
  public virtual string sec_to_timeMin(float seconds, bool display_seconds)
  {
      int min = (int)(seconds / 60);
      seconds = seconds - (min * 60);

      string display;
      
      if (min == 0)
      {
         // Calculate seconds
         display = seconds.ToString("F2");
      }
      else
      {
         // Display seconds as integer
         int predisplayseconds = (int)(seconds);

         // Calculate the milliseconds of the time and remove the seconds from seconds itself
         seconds = seconds - predisplayseconds;

         // Display max 2 digits of accuracy for milliseconds
         int millisec = (int)(seconds * 100);

         if (!display_seconds)
         {
             display = min + ":" + predisplayseconds.ToString("D2");
         }
         else
         {
             // 2 zeros, add the extra zero to get exactly 2 digits
             display = min + ":" + predisplayseconds.ToString("D2") + "." + millisec.ToString("D2");
         }
      }

        return display;
  }

  public virtual void get_rtp_lodmanager()
  {
      // GameObject.Find only finds active objects. If none is found, rtpLod_script keeps its
      // previous value.
      RTP_LODmanager1 = GameObject.Find("_RTP_LODmanager");
      if (RTP_LODmanager1) rtpLod_script = RTP_LODmanager1.GetComponent("RTP_LODmanager");
  }
}
