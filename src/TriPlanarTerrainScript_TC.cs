using UnityEngine;

[System.Serializable]
public class TriPlanarTerrainScript_TC : MonoBehaviour
{
   public bool TriPlanar;

   //Texture Sets - make these as long as you need for layers you're using, and arrange them in a nice order!
   public Texture2D[] bumpTextures;
   public Texture2D[] specTextures;
   public float[] tilesPerMeter;
   public float[] tilesPerMeterNormal;
   public float[] Strength;
   public float[] StrengthSplat;

   public TerrainData terDat;

   public virtual void setTerrainValues()
   {
   }
}
