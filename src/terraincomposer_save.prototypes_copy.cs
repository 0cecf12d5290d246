/*
 * Keeps stored per-terrain lists of splat, tree and detail prototypes in step with the Unity
 * TerrainData they describe. Get methods read terrainData into the lists, set methods build fresh
 * prototype arrays from the lists and write them to terrainData, and check_synchronous methods
 * compare the two and store the result in a flag on the terrain_class. Copy and swap methods act
 * on the stored lists only, and the set_all methods write one terrain's prototypes to every
 * terrain in terrains, then read them back and recheck. Helpers pack a float's four bytes into a
 * Color and back, and rotate a point around a centre. Layers and prelayers are copied by placing
 * them on a temporary save_template, instantiating that GameObject and reading the value back from
 * the clone; save_loop_layer copies the filters and subfilters a layer refers to into a
 * save_template and rewrites the indices to point at the copies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;
public partial class terraincomposer_save : MonoBehaviour {

		/// <summary>
		/// Sets splat_synchronous to whether the stored splat list matches the terrain; a missing
		/// terrain or terrainData returns without touching the flag. Without an rtp_script the
		/// reference is terrainData.splatPrototypes (texture, normalMap, tileOffset); with one it
		/// is the texture arrays read from that script.
		/// </summary>
		public virtual void check_synchronous_terrain_splat_textures(terrain_class preterrain1){
		if(preterrain1.terrain==null)return;
		if(preterrain1.terrain.terrainData==null)return;
		Texture2D[] splats_texture=null;
		Texture2D[] normals_texture=null;
		Texture2D[] height_texture=null;
		// The script is reached by reflection: its public field globalSettingsHolder is fetched,
		// and the splats, Bumps and Heights arrays are read off that holder; a value that is not a
		// Texture2D[] becomes null through the as casts.
		if(preterrain1.rtp_script!=null){
		    System.Type type;
			FieldInfo fieldInfo;
			object value;
			type = preterrain1.rtp_script.GetType();
			fieldInfo = type.GetField("globalSettingsHolder");
			value = fieldInfo.GetValue(preterrain1.rtp_script);

			type = value.GetType();
			fieldInfo = type.GetField("splats");
	        splats_texture = fieldInfo.GetValue(value) as Texture2D[];
			fieldInfo = type.GetField("Bumps");
	        normals_texture = fieldInfo.GetValue(value) as Texture2D[];
			fieldInfo = type.GetField("Heights");
	        height_texture = fieldInfo.GetValue(value) as Texture2D[];
			}
		bool similar=true;
		// The count is always compared with terrainData.splatPrototypes, also when an rtp_script
		// is set, and the RTP arrays are then indexed with the same t.
		if(preterrain1.splatPrototypes.Count!=preterrain1.terrain.terrainData.splatPrototypes.Length){
		similar=false;
		}else{
			// The first differing entry ends the loop with the flag false; two empty lists leave
			// it true.
			for(int t=0;t<preterrain1.splatPrototypes.Count;t++){
				if(preterrain1.rtp_script==null){
					if(preterrain1.splatPrototypes[t].texture!=preterrain1.terrain.terrainData.splatPrototypes[t].texture){
					similar=false;
					break;}
					if(preterrain1.splatPrototypes[t].normalMap!=preterrain1.terrain.terrainData.splatPrototypes[t].normalMap){
					similar=false;
					break;}
					if(preterrain1.splatPrototypes[t].tileOffset!=preterrain1.terrain.terrainData.splatPrototypes[t].tileOffset){
					similar=false;
					break;}
				}else{
					// With an rtp_script the stored normal_texture and height_texture are
					// compared, not normalMap or tileOffset.
					if(preterrain1.splatPrototypes[t].texture!=splats_texture[t]){
					similar=false;
					break;}
					if(preterrain1.splatPrototypes[t].normal_texture!=normals_texture[t]){
					similar=false;
					break;}
					if(preterrain1.splatPrototypes[t].height_texture!=height_texture[t]){
					similar=false;
					break;}
				}
			} 
		}
		preterrain1.splat_synchronous=similar;
	}
	/// <summary>
	/// Runs the colour check for every entry of terrains, in order.
	/// </summary>
	public virtual void check_synchronous_terrains_color_textures(){
		for(int te = 0 ; te<terrains.Count ; te++){
		check_synchronous_terrain_color_textures(terrains[te]);  
		}
		}
	/// <summary>
	/// Same pattern as the splat check, but the reference list is the single
	/// settings.color_splatPrototypes shared by all terrains, and only texture and tileOffset (or,
	/// with RTP, only the splat texture) are compared. The result goes to the same
	/// splat_synchronous flag, so whichever of the two checks runs last decides its value.
	/// </summary>
	public virtual void check_synchronous_terrain_color_textures(terrain_class preterrain1){
		if(preterrain1.terrain==null)return;
		if(preterrain1.terrain.terrainData==null)return;
		Texture2D[] splats_texture=null;
		Texture2D[] normals_texture;
		Texture2D[] height_texture;
		if(preterrain1.rtp_script!=null){
		    System.Type type;
			FieldInfo fieldInfo;
			object value;
			type = preterrain1.rtp_script.GetType();
			fieldInfo = type.GetField("globalSettingsHolder");
			value = fieldInfo.GetValue(preterrain1.rtp_script);

			type = value.GetType();
			fieldInfo = type.GetField("splats");
	        splats_texture = fieldInfo.GetValue(value) as Texture2D[];
			fieldInfo = type.GetField("Bumps");
	         normals_texture = fieldInfo.GetValue(value) as Texture2D[];
			fieldInfo = type.GetField("Heights");
	        height_texture = fieldInfo.GetValue(value) as Texture2D[];
			}
		bool similar=true;
		if(settings.color_splatPrototypes.Length!=preterrain1.terrain.terrainData.splatPrototypes.Length){
		similar=false;
		}else{
			for(int t=0;t<settings.color_splatPrototypes.Length;t++){
				if(preterrain1.rtp_script==null){
					if(settings.color_splatPrototypes[t].texture!=preterrain1.terrain.terrainData.splatPrototypes[t].texture){
					similar=false;
					break;}
					if(settings.color_splatPrototypes[t].tileOffset!=preterrain1.terrain.terrainData.splatPrototypes[t].tileOffset){
					similar=false;
					break;}
				}else{
					if(settings.color_splatPrototypes[t].texture!=splats_texture[t]){
					similar=false;
					break;}
				}
			} 
		}
		preterrain1.splat_synchronous=similar;
	}

	public virtual void check_synchronous_terrain_size(terrain_class preterrain1){
		if(preterrain1.terrain==null)return;
		if(preterrain1.terrain.terrainData==null)return;
		bool similar=true;
			// Each axis of the stored size is compared exactly with terrainData.size; a difference
			// on any one axis clears size_synchronous.
			if(preterrain1.size.x!=preterrain1.terrain.terrainData.size.x||preterrain1.size.y!=preterrain1.terrain.terrainData.size.y||preterrain1.size.z!=preterrain1.terrain.terrainData.size.z)similar=false;
		preterrain1.size_synchronous=similar;
		}
	public virtual void check_synchronous_terrain_resolutions(terrain_class preterrain1){
		if(preterrain1.terrain==null)return;
		if(preterrain1.terrain.terrainData==null)return;
		bool similar=true;
			// Heightmap, splatmap (alphamap), detail and basemap resolutions must all match for
			// resolutions_synchronous to stay true.
			if(preterrain1.heightmap_resolution!=preterrain1.terrain.terrainData.heightmapResolution||
				preterrain1.splatmap_resolution!=preterrain1.terrain.terrainData.alphamapResolution||
					preterrain1.detail_resolution!=preterrain1.terrain.terrainData.detailResolution||
						preterrain1.basemap_resolution!=preterrain1.terrain.terrainData.baseMapResolution
					)similar=false;
		preterrain1.resolutions_synchronous=similar;
		}

	/// <summary>
	/// Only texture, tileSize_old and tileOffset are copied; other fields of the target keep their
	/// values.
	/// </summary>
	public virtual void copy_terrain_splat(splatPrototype_class splatPrototype1, splatPrototype_class splatPrototype2){
        splatPrototype2.texture = splatPrototype1.texture;
        splatPrototype2.tileSize_old = splatPrototype1.tileSize_old;
        splatPrototype2.tileOffset = splatPrototype1.tileOffset;
	}
	/// <summary>
	/// The target list grows by one entry per step while shorter, so index t exists when copied to,
	/// and it is never shrunk. For 3 source entries and 1 target entry, steps 0 and 1 each add one
	/// and step 2 adds none, giving 3; a target with 5 entries keeps its last 2 unchanged.
	/// </summary>
	public virtual void copy_terrain_splats(terrain_class preterrain1, terrain_class preterrain2){
		for(int t=0;t<preterrain1.splatPrototypes.Count;t++){ 
	    if(preterrain2.splatPrototypes.Count<preterrain1.splatPrototypes.Count)preterrain2.splatPrototypes.Add(new splatPrototype_class());
		copy_terrain_splat(preterrain1.splatPrototypes[t],preterrain2.splatPrototypes[t]);
	    }
	}
	public virtual void swap_terrain_splat(terrain_class preterrain1, int splat_number1, int splat_number2){
		// Only the second index is range-checked; an out-of-range second index makes the call do
		// nothing, while the first is used as given.
		if(splat_number2>-1 && splat_number2<preterrain1.splatPrototypes.Count){
        splatPrototype_class splat = preterrain1.splatPrototypes[splat_number1];
        preterrain1.splatPrototypes[splat_number1]=preterrain1.splatPrototypes[splat_number2];
        preterrain1.splatPrototypes[splat_number2]=splat;
		}
	}

	/// <summary>
	/// Writes preterrain1's stored trees to its own terrainData first, then assigns that array to
	/// every terrain in terrains that has a terrain object, including preterrain1 itself, reads it
	/// back into each stored list, sets color_terrain to (0.5, 1, 0.5) and reruns the tree check.
	/// preterrain1.terrain and each listed terrainData are read without checks.
	/// </summary>
	public virtual void set_all_terrain_trees(terrain_class preterrain1){
		set_terrain_trees(preterrain1);
		for(int te = 0 ; te<terrains.Count ; te++){
		if(terrains[te].terrain!=null){
            terrains[te].terrain.terrainData.treePrototypes= preterrain1.terrain.terrainData.treePrototypes;
            get_terrain_trees(terrains[te]);
			terrains[te].color_terrain=new Color(.5f,1,.5f);
            check_synchronous_terrain_trees(terrains[te]);
		}    
		}
		}
	/// <summary>
	/// Entries with no prefab are skipped; each kept entry is written to the prototype just added.
	/// </summary>
	public virtual void set_terrain_trees(terrain_class preterrain1){
		List<TreePrototype> newTreePrototypes = new List<TreePrototype>();
        for(int tre = 0 ; tre<preterrain1.treePrototypes.Count ; tre++){
        if(preterrain1.treePrototypes[tre].prefab!=null){ 
      	newTreePrototypes.Add(new TreePrototype());
        newTreePrototypes[newTreePrototypes.Count-1].prefab = preterrain1.treePrototypes[tre].prefab;
        newTreePrototypes[newTreePrototypes.Count-1].bendFactor = preterrain1.treePrototypes[tre].bendFactor;
        }}
       // The whole array is replaced; entries without a prefab are dropped, so a later read-back
       // gives a shorter stored list, and with none kept the terrain gets an empty array.
       preterrain1.terrain.terrainData.treePrototypes = newTreePrototypes.ToArray();
		}
	/// <summary>
	/// get_terrain_trees reads terrain.terrainData with no null check, so each entry of terrains
	/// needs a terrain here; the check right after compares against what was just read.
	/// </summary>
	public virtual void get_all_terrain_trees(){
		for(int te = 0 ; te<terrains.Count ; te++){
		get_terrain_trees(terrains[te]);
		check_synchronous_terrain_trees(terrains[te]);
		}
		}
    public virtual void get_terrain_trees(terrain_class preterrain1)
    {
        // The stored list is cleared and rebuilt, so earlier stored entries are replaced by new
        // treePrototype_class objects holding only prefab and bendFactor.
        preterrain1.treePrototypes.Clear();
        for(int tre = 0 ; tre < preterrain1.terrain.terrainData.treePrototypes.Length ; tre++){
            preterrain1.treePrototypes.Add(new treePrototype_class());
            preterrain1.treePrototypes[tre].prefab = preterrain1.terrain.terrainData.treePrototypes[tre].prefab;
            preterrain1.treePrototypes[tre].bendFactor = preterrain1.terrain.terrainData.treePrototypes[tre].bendFactor;
            }
		}
	public virtual void check_synchronous_terrain_trees(terrain_class preterrain1){
		if(preterrain1.terrain==null)return;
		if(preterrain1.terrain.terrainData==null)return;
		bool similar=true;
		// A count mismatch decides at once; otherwise prefab and then bendFactor are compared at
		// each index, and the first difference ends the loop.
		if(preterrain1.treePrototypes.Count!=preterrain1.terrain.terrainData.treePrototypes.Length){
		similar=false;
		}else{
			for(int t=0;t<preterrain1.treePrototypes.Count;t++){
				if(preterrain1.treePrototypes[t].prefab!=preterrain1.terrain.terrainData.treePrototypes[t].prefab){
				similar=false;
				break;}
				if(preterrain1.treePrototypes[t].bendFactor!=preterrain1.terrain.terrainData.treePrototypes[t].bendFactor){
				similar=false;
				break;}
			} 
		}
		preterrain1.tree_synchronous=similar;
	}

	public virtual void copy_terrain_tree(treePrototype_class treePrototype1, treePrototype_class treePrototype2){
        treePrototype2.prefab = treePrototype1.prefab;
        treePrototype2.bendFactor = treePrototype1.bendFactor;
	}
	/// <summary>
	/// Same grow-but-never-shrink rule as copy_terrain_splats, copying prefab and bendFactor.
	/// </summary>
	public virtual void copy_terrain_trees(terrain_class preterrain1, terrain_class preterrain2){
		for(int t=0;t<preterrain1.treePrototypes.Count;t++){ 
	    if(preterrain2.treePrototypes.Count<preterrain1.treePrototypes.Count)preterrain2.treePrototypes.Add(new treePrototype_class());
		copy_terrain_tree(preterrain1.treePrototypes[t],preterrain2.treePrototypes[t]);
	    }
	}
	public virtual void swap_terrain_tree(terrain_class preterrain1, int tree_number1, int tree_number2){
		// As in swap_terrain_splat, only tree_number2 is range-checked.
		if(tree_number2>-1 && tree_number2<preterrain1.treePrototypes.Count){
        treePrototype_class treePrototype = preterrain1.treePrototypes[tree_number1];
        preterrain1.treePrototypes[tree_number1]=preterrain1.treePrototypes[tree_number2];
        preterrain1.treePrototypes[tree_number2]=treePrototype;
		}
	}

	/// <summary>
	/// Builds DetailPrototypes from the stored list, skipping entries that have neither a mesh nor
	/// a texture; each kept entry is written to the prototype just added, as in set_terrain_trees. For mesh details
	/// minWidth and minHeight are written as -1 and the max sizes as stored+1. get_terrain_details
	/// and the sync check both subtract 1 back, so the two must change together.
	/// </summary>
	public virtual void set_terrain_details(terrain_class preterrain1){
		List<DetailPrototype> newDetailPrototypes = new List<DetailPrototype>();
        for(int de = 0 ; de<preterrain1.detailPrototypes.Count ; de++){
        if(preterrain1.detailPrototypes[de].prototype!=null||preterrain1.detailPrototypes[de].prototypeTexture!=null){ 
      	newDetailPrototypes.Add(new DetailPrototype());
      	DetailPrototype newDetailPrototype = newDetailPrototypes[newDetailPrototypes.Count-1];
        //RenderMode
		newDetailPrototype.renderMode = preterrain1.detailPrototypes[de].renderMode;
		// Only mesh entries set usePrototypeMesh to true; texture entries keep the new
		// DetailPrototype's own setting.
		if(preterrain1.detailPrototypes[de].usePrototypeMesh){
            newDetailPrototype.usePrototypeMesh = true;
            newDetailPrototype.prototype = preterrain1.detailPrototypes[de].prototype;
            newDetailPrototype.minWidth = -1;
            // Worked example: a stored maxWidth of 2 is written as 3, and get_terrain_details
            // reads 3 back as 2. minWidth is written as -1 and read back unchanged, so after a
            // round trip the stored mesh minWidth and minHeight are -1.
            newDetailPrototype.maxWidth = preterrain1.detailPrototypes[de].maxWidth+1;
            newDetailPrototype.minHeight = -1;
            newDetailPrototype.maxHeight = preterrain1.detailPrototypes[de].maxHeight+1;
		}else{
           newDetailPrototype.prototypeTexture = preterrain1.detailPrototypes[de].prototypeTexture; 
           newDetailPrototype.minWidth = preterrain1.detailPrototypes[de].minWidth;
           newDetailPrototype.maxWidth = preterrain1.detailPrototypes[de].maxWidth;
           newDetailPrototype.minHeight = preterrain1.detailPrototypes[de].minHeight;
           newDetailPrototype.maxHeight = preterrain1.detailPrototypes[de].maxHeight;
		}
        newDetailPrototype.noiseSpread = preterrain1.detailPrototypes[de].noiseSpread;
		newDetailPrototype.healthyColor = preterrain1.detailPrototypes[de].healthyColor;
		newDetailPrototype.dryColor = preterrain1.detailPrototypes[de].dryColor;
        newDetailPrototype.bendFactor = preterrain1.detailPrototypes[de].bendFactor;
        }}
       preterrain1.terrain.terrainData.detailPrototypes = newDetailPrototypes.ToArray();
       // detail_scale is reset to 1 once the sizes are written, so a later
       // change_terrain_detail_scale starts from these sizes unscaled.
       preterrain1.detail_scale=1;
		}
	/// <summary>
	/// Copies every field listed, including usePrototypeMesh, so the target takes the source's mesh
	/// or texture mode.
	/// </summary>
	public virtual void copy_terrain_detail(detailPrototype_class detailPrototype1, detailPrototype_class detailPrototype2){
        detailPrototype2.prototype = detailPrototype1.prototype;
        detailPrototype2.prototypeTexture = detailPrototype1.prototypeTexture;
        detailPrototype2.minWidth = detailPrototype1.minWidth;
        detailPrototype2.maxWidth = detailPrototype1.maxWidth;
        detailPrototype2.minHeight = detailPrototype1.minHeight;
        detailPrototype2.maxHeight = detailPrototype1.maxHeight;
        detailPrototype2.noiseSpread = detailPrototype1.noiseSpread;
        detailPrototype2.healthyColor = detailPrototype1.healthyColor;
        detailPrototype2.dryColor = detailPrototype1.dryColor;
        detailPrototype2.renderMode = detailPrototype1.renderMode;
        detailPrototype2.bendFactor = detailPrototype1.bendFactor;
        detailPrototype2.usePrototypeMesh = detailPrototype1.usePrototypeMesh;
	}
	/// <summary>
	/// Same grow-but-never-shrink rule as copy_terrain_splats.
	/// </summary>
	public virtual void copy_terrain_details(terrain_class preterrain1, terrain_class preterrain2){
		for(int t=0;t<preterrain1.detailPrototypes.Count;t++){ 
	    if(preterrain2.detailPrototypes.Count<preterrain1.detailPrototypes.Count)
			preterrain2.detailPrototypes.Add(new detailPrototype_class());
		copy_terrain_detail(preterrain1.detailPrototypes[t],preterrain2.detailPrototypes[t]);
	    }
	}
	public virtual void swap_terrain_detail(terrain_class preterrain1, int detail_number1, int detail_number2){
		// As in the other swaps, only detail_number2 is range-checked.
		if(detail_number2>-1 && detail_number2<preterrain1.detailPrototypes.Count){
		detailPrototype_class detailPrototype=preterrain1.detailPrototypes[detail_number1];
		preterrain1.detailPrototypes[detail_number1]=preterrain1.detailPrototypes[detail_number2];
		preterrain1.detailPrototypes[detail_number2]=detailPrototype;
		}
	}

	/// <summary>
	/// Reads every terrain's details into its stored list and checks each right after, so the flag
	/// reflects the list just read.
	/// </summary>
	public virtual void get_all_terrain_details(){
		for(int te = 0 ; te<terrains.Count ; te++){
		get_terrain_details(terrains[te]);
		check_synchronous_terrain_detail(terrains[te]);
		}
		}

    public virtual void get_terrain_details(terrain_class preterrain1)
    {
        // Brings the stored list to the terrain's length: one entry is added a step while it is
        // shorter, and the extra entries at its end are removed at once while it is longer.
        for (int de = 0 ; de < preterrain1.terrain.terrainData.detailPrototypes.Length ; de++){
        if(preterrain1.detailPrototypes.Count<preterrain1.terrain.terrainData.detailPrototypes.Length) preterrain1.detailPrototypes.Add(new detailPrototype_class());
			else if(preterrain1.detailPrototypes.Count>preterrain1.terrain.terrainData.detailPrototypes.Length)preterrain1.detailPrototypes.RemoveRange(preterrain1.terrain.terrainData.detailPrototypes.Length, preterrain1.detailPrototypes.Count-preterrain1.terrain.terrainData.detailPrototypes.Length);
            // The usePrototypeMesh flag is read from terrainData, so a new or moved entry takes
            // the terrain's.
            preterrain1.detailPrototypes[de].usePrototypeMesh = preterrain1.terrain.terrainData.detailPrototypes[de].usePrototypeMesh;
            if(preterrain1.detailPrototypes[de].usePrototypeMesh){
            preterrain1.detailPrototypes[de].prototype = preterrain1.terrain.terrainData.detailPrototypes[de].prototype;
            // minWidth and minHeight are copied as they are, while the max sizes drop the 1 that
            // set_terrain_details added: a terrain maxHeight of 4 is stored as 3.
            preterrain1.detailPrototypes[de].minWidth = preterrain1.terrain.terrainData.detailPrototypes[de].minWidth;
            preterrain1.detailPrototypes[de].maxWidth = preterrain1.terrain.terrainData.detailPrototypes[de].maxWidth-1;
            preterrain1.detailPrototypes[de].minHeight = preterrain1.terrain.terrainData.detailPrototypes[de].minHeight;
            preterrain1.detailPrototypes[de].maxHeight = preterrain1.terrain.terrainData.detailPrototypes[de].maxHeight-1;
			}else{
            // Texture entries copy all four sizes unchanged; the mesh field of a texture entry,
            // and the texture field of a mesh entry, keep what the stored entry held before.
            preterrain1.detailPrototypes[de].prototypeTexture = preterrain1.terrain.terrainData.detailPrototypes[de].prototypeTexture;
            preterrain1.detailPrototypes[de].minWidth = preterrain1.terrain.terrainData.detailPrototypes[de].minWidth;
            preterrain1.detailPrototypes[de].maxWidth = preterrain1.terrain.terrainData.detailPrototypes[de].maxWidth;
            preterrain1.detailPrototypes[de].minHeight = preterrain1.terrain.terrainData.detailPrototypes[de].minHeight;
            preterrain1.detailPrototypes[de].maxHeight = preterrain1.terrain.terrainData.detailPrototypes[de].maxHeight;
			}
	        preterrain1.detailPrototypes[de].noiseSpread = preterrain1.terrain.terrainData.detailPrototypes[de].noiseSpread;
	        preterrain1.detailPrototypes[de].healthyColor = preterrain1.terrain.terrainData.detailPrototypes[de].healthyColor;
	        preterrain1.detailPrototypes[de].dryColor = preterrain1.terrain.terrainData.detailPrototypes[de].dryColor;
	        preterrain1.detailPrototypes[de].renderMode = preterrain1.terrain.terrainData.detailPrototypes[de].renderMode;
	        preterrain1.detailPrototypes[de].bendFactor = preterrain1.terrain.terrainData.detailPrototypes[de].bendFactor;
			}
			
		// With no prototypes on the terrain the loop never runs, so its resizing never happens;
		// this clears the stored list for that case.
		if(preterrain1.terrain.terrainData.detailPrototypes.Length==0)
			preterrain1.detailPrototypes.Clear();
		}

	/// <summary>
	/// Sets detail_synchronous. The stored usePrototypeMesh picks the branch and is not compared
	/// itself. Mesh entries are matched on prototype and on max sizes minus the 1 that
	/// set_terrain_details adds, with min sizes not compared; texture entries are matched on
	/// texture and all four sizes. noiseSpread, both colours, renderMode and bendFactor are
	/// compared for both kinds.
	/// </summary>
	public virtual void check_synchronous_terrain_detail(terrain_class preterrain1){
		if(preterrain1.terrain==null)return;
		if(preterrain1.terrain.terrainData==null)return;
		bool similar=true;
		if(preterrain1.detailPrototypes.Count!=preterrain1.terrain.terrainData.detailPrototypes.Length){
		similar=false;
		}else{
			for(int t=0;t<preterrain1.detailPrototypes.Count;t++){
				if(preterrain1.detailPrototypes[t].usePrototypeMesh){
					if(preterrain1.detailPrototypes[t].prototype!=preterrain1.terrain.terrainData.detailPrototypes[t].prototype){
					similar=false;
					break;}
					if(preterrain1.detailPrototypes[t].maxWidth!=preterrain1.terrain.terrainData.detailPrototypes[t].maxWidth-1){
					similar=false;
					break;}
					if(preterrain1.detailPrototypes[t].maxHeight!=preterrain1.terrain.terrainData.detailPrototypes[t].maxHeight-1){
					similar=false;
					break;}
				}else{
					if(preterrain1.detailPrototypes[t].prototypeTexture!=preterrain1.terrain.terrainData.detailPrototypes[t].prototypeTexture){
					similar=false;
					break;}
					if(preterrain1.detailPrototypes[t].minWidth!=preterrain1.terrain.terrainData.detailPrototypes[t].minWidth){
					similar=false;
					break;}
					if(preterrain1.detailPrototypes[t].maxWidth!=preterrain1.terrain.terrainData.detailPrototypes[t].maxWidth){
					similar=false;
					break;}
					if(preterrain1.detailPrototypes[t].minHeight!=preterrain1.terrain.terrainData.detailPrototypes[t].minHeight){
					similar=false;
					break;}
					if(preterrain1.detailPrototypes[t].maxHeight!=preterrain1.terrain.terrainData.detailPrototypes[t].maxHeight){
					similar=false;
					break;}
				}
				if(preterrain1.detailPrototypes[t].noiseSpread!=preterrain1.terrain.terrainData.detailPrototypes[t].noiseSpread){
				similar=false;
				break;}
				if(preterrain1.detailPrototypes[t].healthyColor!=preterrain1.terrain.terrainData.detailPrototypes[t].healthyColor){
				similar=false;
				break;}
				if(preterrain1.detailPrototypes[t].dryColor!=preterrain1.terrain.terrainData.detailPrototypes[t].dryColor){
				similar=false;
				break;}
				if(preterrain1.detailPrototypes[t].renderMode!=preterrain1.terrain.terrainData.detailPrototypes[t].renderMode){
				similar=false;
				break;}
				if(preterrain1.detailPrototypes[t].bendFactor!=preterrain1.terrain.terrainData.detailPrototypes[t].bendFactor){
				similar=false;
				break;}
			} 
		}
		preterrain1.detail_synchronous=similar;
	}

		/// <summary>
		/// Overwrites the stored sizes with the terrain's sizes times detail_scale, leaving
		/// terrainData unchanged; a terrain maxWidth of 2 with detail_scale 1.5 gives 3. The early
		/// return, taken when the terrain has fewer prototypes than the stored list, keeps each
		/// index inside terrainData's array. The mesh offset of 1 is not taken off here.
		/// </summary>
		public virtual void change_terrain_detail_scale(terrain_class preterrain1){
		if(preterrain1.terrain.terrainData.detailPrototypes.Length<preterrain1.detailPrototypes.Count) { return; }
		else { 
        for(int de = 0 ; de<preterrain1.detailPrototypes.Count ; de++){
		preterrain1.detailPrototypes[de].minWidth=preterrain1.terrain.terrainData.detailPrototypes[de].minWidth*preterrain1.detail_scale;
        preterrain1.detailPrototypes[de].maxWidth=preterrain1.terrain.terrainData.detailPrototypes[de].maxWidth*preterrain1.detail_scale;
        preterrain1.detailPrototypes[de].minHeight=preterrain1.terrain.terrainData.detailPrototypes[de].minHeight*preterrain1.detail_scale;
        preterrain1.detailPrototypes[de].maxHeight=preterrain1.terrain.terrainData.detailPrototypes[de].maxHeight*preterrain1.detail_scale;
		}
		}}
	
		/// <summary>
		/// Same order as set_all_terrain_trees: write preterrain1's details, assign that array to
		/// each terrain in terrains that has a terrain object, read back, set color_terrain and
		/// recheck. Entries with neither mesh nor texture are dropped by the write, so every
		/// read-back list lacks them.
		/// </summary>
		public virtual void set_all_terrain_details(terrain_class preterrain1){
		set_terrain_details(preterrain1);
		for(int te = 0 ; te<terrains.Count ; te++){
		if(terrains[te].terrain!=null){
            terrains[te].terrain.terrainData.detailPrototypes = preterrain1.terrain.terrainData.detailPrototypes;
            get_terrain_details(terrains[te]);
			terrains[te].color_terrain=new Color(.5f,1,.5f);
            check_synchronous_terrain_detail(terrains[te]);
		}    
		}
		}
	
	/// <summary>
	/// Spreads the raw bytes of the float, in BitConverter's machine byte order, over the four
	/// channels as byte/255, so a byte of 51 becomes 0.2 and 255 becomes 1; convert_color_to_float
	/// reverses it.
	/// </summary>
	public virtual Color convert_float_to_color(float value_float){
	var buffer = new byte[4];
	    Color value_color=new Color(0,0,0,0);
	    float value_float2;
	    buffer = BitConverter.GetBytes(value_float);
	    value_float2=buffer[0];
	    value_color[0]=value_float2/255;
	    value_float2=buffer[1];
	    value_color[1]=value_float2/255;
	    value_float2=buffer[2];
	    value_color[2]=value_float2/255;
	    value_float2=buffer[3];
	    value_color[3]=value_float2/255;
		return value_color;
	}
	public virtual float convert_color_to_float(Color color){
	var buffer = new byte[4];
		// Each channel is scaled back to 0..255 and cast to byte, which truncates toward zero, so
		// a byte comes back exactly only when the channel times 255 lands on or just above a whole
		// number.
		buffer[0] = (byte)(color[0]*255);
		buffer[1] = (byte)(color[1]*255);
		buffer[2] = (byte)(color[2]*255);
		buffer[3] = (byte)(color[3]*255);
	    float value_float=BitConverter.ToSingle(buffer, 0);
		return value_float;
	}

	/// <summary>
	/// Reads a float whose four bytes are held in the alpha channel of pixels (0,0) to (3,0), in
	/// that order, and rebuilds it with convert_color_to_float; the other channels are ignored.
	/// </summary>
	public virtual float get_scale_from_image(Texture2D image){
	    Color value_color=new Color(0,0,0,0);
	    value_color=image.GetPixel(0,0);
	    Color scale_color = new Color(0,0,0,0);
	    scale_color[0]=value_color[3];
	    value_color=image.GetPixel(1,0);
	    scale_color[1]=value_color[3];
	    value_color=image.GetPixel(2,0);
	    scale_color[2]=value_color[3];
	    value_color=image.GetPixel(3,0);
	    scale_color[3]=value_color[3];
	    return convert_color_to_float(scale_color);
	}
	
	public virtual Vector2 calc_rotation_pixel(float x,float y,float xx,float yy,float rotation){
	
    // Rotates the point (x,y) around the centre (xx,yy) by subtracting rotation degrees from the
    // point's angle; for (1,0) around (0,0) with rotation 90, the angle goes from 0 to -π/2 and
    // the result is about (0,-1).
    float dx = x - xx;
    float dy = y - yy;
    float length = Mathf.Sqrt(dx * dx + dy * dy);
    // A point on the centre has length 0 and skips the division; dx and dy stay 0, so the result
    // is the centre whatever the angle.
    if(length!=0){
    dx = dx / length;
    dy = dy / length;
    }
    // Acos only returns 0..π, so the sign of dy is used next to reach angles in the lower half.
    float angle = Mathf.Acos(dx);

    // Cancel rotation:
    if (dy < 0f) angle = 2f * Mathf.PI - angle;
    angle -= rotation*Mathf.PI/180.0f;
    dx = Mathf.Cos(angle) * length;
    dy = Mathf.Sin(angle) * length;

		Vector2 pixel = new Vector2();
		pixel.x=dx+xx;
		pixel.y=dy+yy;
    
	return pixel;
	}

	/// <summary>
	/// Assigns the prelayer to a temporary save_template, instantiates that GameObject and reads
	/// the prelayer from the clone's component, so the result is the one the clone holds rather
	/// than prelayer1. Both GameObjects are destroyed with DestroyImmediate before returning. The
	/// assignment has to come before Instantiate, since the clone takes the component's state at
	/// that call.
	/// </summary>
	public virtual prelayer_class copy_prelayer(prelayer_class prelayer1, bool copy_filter){
	prelayer_class prelayer=null;
	var newGo = new GameObject();
	var newScript1 = (save_template)newGo.AddComponent(typeof(save_template));
	newScript1.prelayer=prelayer1;

    GameObject resultingObject =
    (GameObject)Instantiate(newGo);	
	DestroyImmediate(newGo);
	newScript1 = (save_template)resultingObject.GetComponent(typeof(save_template));
	prelayer=newScript1.prelayer;
	DestroyImmediate(resultingObject);

	// With copy_filter, each layer's prefilter is replaced by copy_prefilter of the matching layer
	// in prelayer1, pairing layers by index.
	if(copy_filter){
		for(int la=0;la<prelayer1.layer.Count;la++){
		prelayer.layer[la].prefilter=copy_prefilter(prelayer1.layer[la].prefilter);
		}
	}
	return prelayer;
	}

	/// <summary>
	/// Builds a new prelayer holding copies of the layers that the chosen description lists in
	/// layer_index, in that order, then clones it through a temporary save_template as
	/// copy_prelayer does. With layer_index [4,1], layer 0 of the result comes from
	/// prelayer1.layer[4] and layer 1 from prelayer1.layer[1].
	/// </summary>
	public virtual prelayer_class copy_layergroup(prelayer_class prelayer1, int description_number, bool copy_filter){
	var newGo = new GameObject();
	var newScript1 = (save_template)newGo.AddComponent(typeof(save_template));

	prelayer_class prelayer=null;
	newScript1.prelayer=new prelayer_class(0,0);
	for(int p=0;p<prelayer1.predescription.description[description_number].layer_index.Count;p++){
	    // The inserted layer_class only makes room at index p and is replaced right after by the
	    // copy_layer result, taken without filters or looping.
	    newScript1.prelayer.layer.Insert(p,new layer_class());
		newScript1.prelayer.layer[p]=copy_layer(prelayer1.layer[prelayer1.predescription.description[description_number].layer_index[p]], false, false);
	}
	
    GameObject resultingObject =
    (GameObject)Instantiate(newGo);	
	DestroyImmediate(newGo);
	newScript1 = (save_template)resultingObject.GetComponent(typeof(save_template));
	prelayer=newScript1.prelayer;
	DestroyImmediate(resultingObject);
	
	if(copy_filter){
		// Layer p of the new prelayer is the copy of the description's p-th layer of prelayer1.
		for(int p=0;p<prelayer.layer.Count;p++){
		layer_class layer1=prelayer1.layer[prelayer1.predescription.description[description_number].layer_index[p]];
		prelayer.layer[p].prefilter=copy_prefilter(layer1.prefilter);
			// Each tree's prefilter is copied too, pairing tree t of the copy with tree t of the
			// source layer.
			for(int t=0;t<layer1.tree_output.tree.Count;t++){
		    prelayer.layer[p].tree_output.tree[t].prefilter=copy_prefilter(layer1.tree_output.tree[t].prefilter);
			}
		}
	}
	return prelayer;
	}
	/// <summary>
	/// Same temporary save_template round trip as copy_prelayer, for one layer; after it, layer
	/// refers to the copy, not the argument. The copy's text_placed, swap and copy selection fields
	/// and color_layer are then reset, and loop_layer runs with 1 only when loop is true.
	/// </summary>
	public virtual layer_class copy_layer(layer_class layer, bool copy_filter, bool loop){
	var newGo = new GameObject();
	var newScript1 = (save_template)newGo.AddComponent(typeof(save_template));
	newScript1.layer=layer;

    GameObject resultingObject =
    (GameObject)Instantiate(newGo);	
	DestroyImmediate(newGo);
	newScript1 = (save_template)resultingObject.GetComponent(typeof(save_template));
	layer=newScript1.layer;
	DestroyImmediate(resultingObject);

	if(copy_filter){
	// newScript1.layer and layer are the same copy here, so the prefilters being copied are the
	// copy's own.
	newScript1.layer.prefilter=copy_prefilter(layer.prefilter);
		for(int t=0;t<layer.tree_output.tree.Count;t++){
		newScript1.layer.tree_output.tree[t].prefilter=copy_prefilter(layer.tree_output.tree[t].prefilter);
		}
	}

	layer.text_placed=string.Empty;
	// loop_layer runs after the filters are replaced, so it sees the copied ones.
	if(loop)loop_layer(layer,1);
    layer.swap_text = "S";
    layer.swap_select = false;
    layer.copy_select = false;
    layer.color_layer=new Color(2f,2f,2f,1f);

	return layer;
	}

	/// <summary>
	/// Copies into script3 every filter and subfilter that
	/// prelayers[prelayer_number].layer[layer_number] refers to, appending each to script3's lists
	/// and rewriting the saved layer's indices to the new positions; nested prelayers made by
	/// object outputs are appended and saved recursively. The saved layer must already have the
	/// source's shape (same filter_index, tree and object counts), since only indices are written
	/// into it. Example: with 5 filters in script3 and a source filter_index of [7,2], the copies
	/// land at 5 and 6 and the saved filter_index becomes [5,6].
	/// </summary>
	public virtual void save_loop_layer(int prelayer_number, int layer_number, int prelayer_number_save, int layer_number_save, save_template script3){
	    script3.prelayers[prelayer_number_save].layer[layer_number_save].swap_text = "S";
	    script3.prelayers[prelayer_number_save].layer[layer_number_save].swap_select = false;
	    script3.prelayers[prelayer_number_save].layer[layer_number_save].copy_select = false;
	
		for(int f=0;f<prelayers[prelayer_number].layer[layer_number].prefilter.filter_index.Count;f++){
		script3.filters.Add(copy_filter(filter[prelayers[prelayer_number].layer[layer_number].prefilter.filter_index[f]], false));
		// filters.Count-1 is the filter just appended, so its index is recorded before any
		// subfilter is added.
		script3.prelayers[prelayer_number_save].layer[layer_number_save].prefilter.filter_index[f]=script3.filters.Count-1;
				
		for(int p=0;p<filter[prelayers[prelayer_number].layer[layer_number].prefilter.filter_index[f]].presubfilter.subfilter_index.Count;p++){
		script3.subfilters.Add(copy_subfilter(subfilter[filter[prelayers[prelayer_number].layer[layer_number].prefilter.filter_index[f]].presubfilter.subfilter_index[p]]));
		// Subfilter indices are patched into the filter appended just above, so they must be added
		// before the next filter is appended.
		script3.filters[script3.filters.Count-1].presubfilter.subfilter_index[p]=script3.subfilters.Count-1;
		}

		}
		// Tree outputs get the same treatment, each tree's prefilter indices pointing at newly
		// appended filter copies.
		for(int t=0;t<prelayers[prelayer_number].layer[layer_number].tree_output.tree.Count;t++){
		for(int f=0;f<prelayers[prelayer_number].layer[layer_number].tree_output.tree[t].prefilter.filter_index.Count;f++){
		script3.filters.Add(copy_filter(filter[prelayers[prelayer_number].layer[layer_number].tree_output.tree[t].prefilter.filter_index[f]], false));
		script3.prelayers[prelayer_number_save].layer[layer_number_save].tree_output.tree[t].prefilter.filter_index[f]=script3.filters.Count-1;
				
		for(int p=0;p<filter[prelayers[prelayer_number].layer[layer_number].tree_output.tree[t].prefilter.filter_index[f]].presubfilter.subfilter_index.Count;p++){
		script3.subfilters.Add(copy_subfilter(subfilter[filter[prelayers[prelayer_number].layer[layer_number].tree_output.tree[t].prefilter.filter_index[f]].presubfilter.subfilter_index[p]]));
		script3.filters[script3.filters.Count-1].presubfilter.subfilter_index[p]=script3.subfilters.Count-1;
		}
		}
		}

		for(int o=0;o<prelayers[prelayer_number].layer[layer_number].object_output.@object.Count;o++){
		// Only objects with prelayer_created hold a nested prelayer to save.
		if(prelayers[prelayer_number].layer[layer_number].object_output.@object[o].prelayer_created){
		// The nested prelayer is copied without filters, because the recursive calls below copy
		// its layers' filters into script3's own lists.
		script3.prelayers.Add(copy_prelayer(prelayers[prelayers[prelayer_number].layer[layer_number].object_output.@object[o].prelayer_index], false));
		script3.prelayers[prelayer_number_save].layer[layer_number_save].object_output.@object[o].prelayer_index = script3.prelayers.Count-1;
		// Walks every layer of the nested source prelayer, pairing layer l with layer l of the
		// appended copy.
		for(int l=0;l<prelayers[prelayers[prelayer_number].layer[layer_number].object_output.@object[o].prelayer_index].layer.Count;l++){
		// The recursion saves into the slot just appended, which the saved object points at.
		save_loop_layer(prelayers[prelayer_number].layer[layer_number].object_output.@object[o].prelayer_index, l, script3.prelayers[prelayer_number_save].layer[layer_number_save].object_output.@object[o].prelayer_index, l, script3);
		}
		}
		}
		
	}
	}
