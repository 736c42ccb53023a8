using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Writes and reads a level as two byte arrays. The level data holds the terrain, if there is one,
/// and every LE_Object with its resource path, ObjName, CustomData, transform and colour. The meta
/// data holds an optional PNG icon and a string dictionary, which carries the waves.
/// </summary>
public static class LE_SaveLoad
{
    /// <summary>
    /// One enemy group of a wave, as the editor's wave table edits it.
    /// </summary>
    [Serializable]
    public class GameWaveData
    {
        public int waveIndex;
        public string enemyName = string.Empty;
        public string pathStartName = string.Empty;
        public int health;
        public int shield;
        public int speed;
        public int count;
        public float spawnDelayFrom;
        public float spawnDelayTo;
        public float delayBetweenFrom;
        public float delayBetweenTo;
    }

    /// <summary>
    /// What a load created: the level objects, all of them instantiated and none null.
    /// </summary>
    public class LoadedLevel
    {
        public LE_Object[] LevelObjects = new LE_Object[0];
    }

    public class LevelMetaData
    {
        /// <summary>
        /// Null unless the icon was asked for and the level has one.
        /// </summary>
        public Texture2D Icon;
        public Dictionary<string, string> MetaData = new Dictionary<string, string>();

        /// <summary>
        /// Clears the list and fills it from the keys the editor writes: "wavesDataCount", then
        /// "WaveData{i}:" plus each field name. No count key means no waves; a missing field keeps
        /// its default. Numbers are read in the invariant culture.
        /// </summary>
        public void ReadWavesData(List<GameWaveData> p_waves)
        {
            p_waves.Clear();
            string countText;
            if (!MetaData.TryGetValue("wavesDataCount", out countText))
            {
                return;
            }
            int count = int.Parse(countText, CultureInfo.InvariantCulture);
            for (int i = 0; i < count; i++)
            {
                string prefix = "WaveData" + i + ":";
                GameWaveData wave = new GameWaveData();
                wave.waveIndex = ReadInt(prefix + "waveIndex", wave.waveIndex);
                wave.enemyName = ReadString(prefix + "enemyName", wave.enemyName);
                wave.pathStartName = ReadString(prefix + "pathStartName", wave.pathStartName);
                wave.health = ReadInt(prefix + "health", wave.health);
                wave.shield = ReadInt(prefix + "shield", wave.shield);
                wave.speed = ReadInt(prefix + "speed", wave.speed);
                wave.count = ReadInt(prefix + "count", wave.count);
                wave.spawnDelayFrom = ReadFloat(prefix + "spawnDelayFrom", wave.spawnDelayFrom);
                wave.spawnDelayTo = ReadFloat(prefix + "spawnDelayTo", wave.spawnDelayTo);
                wave.delayBetweenFrom = ReadFloat(prefix + "delayBetweenFrom", wave.delayBetweenFrom);
                wave.delayBetweenTo = ReadFloat(prefix + "delayBetweenTo", wave.delayBetweenTo);
                p_waves.Add(wave);
            }
        }

        private string ReadString(string p_key, string p_default)
        {
            string value;
            return MetaData.TryGetValue(p_key, out value) ? value : p_default;
        }

        private int ReadInt(string p_key, int p_default)
        {
            string value;
            return MetaData.TryGetValue(p_key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : p_default;
        }

        private float ReadFloat(string p_key, float p_default)
        {
            string value;
            return MetaData.TryGetValue(p_key, out value) ? float.Parse(value, CultureInfo.InvariantCulture) : p_default;
        }
    }

    /// <summary>
    /// Saves the active terrain, if any, and every LE_Object in the scene. The terrain's splat
    /// textures are saved as indices into p_terrainTextures.
    /// </summary>
    public static byte[] SaveCurrentLevelDataToByteArray(Texture2D[] p_terrainTextures)
    {
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            Terrain terrain = Terrain.activeTerrain;
            writer.Write(terrain != null);
            if (terrain != null)
            {
                WriteTerrain(writer, terrain, p_terrainTextures);
            }

            LE_Object[] objects = UnityEngine.Object.FindObjectsOfType<LE_Object>();
            writer.Write(objects.Length);
            foreach (LE_Object obj in objects)
            {
                Transform t = obj.transform;
                writer.Write(obj.name);
                writer.Write(obj.ObjName);
                writer.Write(obj.CustomData);
                WriteVector3(writer, t.position);
                writer.Write(t.rotation.x);
                writer.Write(t.rotation.y);
                writer.Write(t.rotation.z);
                writer.Write(t.rotation.w);
                WriteVector3(writer, t.localScale);
                writer.Write(obj.IsWithColorProperty);
                if (obj.IsWithColorProperty)
                {
                    Color c = obj.ColorProperty;
                    writer.Write(c.r);
                    writer.Write(c.g);
                    writer.Write(c.b);
                    writer.Write(c.a);
                }
            }
            writer.Flush();
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Saves the icon as PNG, if there is one, and the string pairs.
    /// </summary>
    public static byte[] SaveCurrentLevelMetaToByteArray(Texture2D p_icon, Dictionary<string, string> p_metaData)
    {
        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            byte[] png = p_icon != null ? p_icon.EncodeToPNG() : new byte[0];
            writer.Write(png.Length);
            writer.Write(png);
            writer.Write(p_metaData.Count);
            foreach (KeyValuePair<string, string> pair in p_metaData)
            {
                writer.Write(pair.Key);
                writer.Write(pair.Value);
            }
            writer.Flush();
            return stream.ToArray();
        }
    }

    /// <summary>
    /// Creates the saved terrain and instantiates each saved object from Resources under its
    /// resource path, naming it with that path. An object whose prefab is missing is skipped
    /// with a warning.
    /// </summary>
    public static LoadedLevel LoadLevelDataFromByteArray(byte[] p_data, Texture2D[] p_terrainTextures, Vector2[] p_terrainTextureSizes, Vector2[] p_terrainTextureOffsets)
    {
        LoadedLevel level = new LoadedLevel();
        using (BinaryReader reader = new BinaryReader(new MemoryStream(p_data)))
        {
            bool withTerrain = reader.ReadBoolean();
            if (withTerrain)
            {
                ReadTerrain(reader, p_terrainTextures, p_terrainTextureSizes, p_terrainTextureOffsets);
            }

            int count = reader.ReadInt32();
            List<LE_Object> objects = new List<LE_Object>();
            for (int i = 0; i < count; i++)
            {
                string resourcePath = reader.ReadString();
                string objName = reader.ReadString();
                string customData = reader.ReadString();
                Vector3 position = ReadVector3(reader);
                Quaternion rotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                Vector3 scale = ReadVector3(reader);
                bool withColor = reader.ReadBoolean();
                Color color = Color.white;
                if (withColor)
                {
                    color = new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                }

                GameObject prefab = Resources.Load(resourcePath) as GameObject;
                LE_Object prefabObject = prefab != null ? prefab.GetComponent<LE_Object>() : null;
                if (prefabObject == null)
                {
                    Debug.LogWarning("LE_SaveLoad: no level object prefab at '" + resourcePath + "', skipped");
                    continue;
                }
                GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
                go.name = resourcePath;
                go.transform.localScale = scale;
                LE_Object obj = go.GetComponent<LE_Object>();
                obj.ObjName = objName;
                obj.CustomData = customData;
                if (withColor)
                {
                    obj.ColorProperty = color;
                }
                objects.Add(obj);
            }
            level.LevelObjects = objects.ToArray();
            Debug.Log("Level loaded: " + objects.Count + " objects" + (withTerrain ? " on a terrain" : string.Empty));
        }
        return level;
    }

    /// <summary>
    /// Reads the string pairs, and the icon when p_loadIcon is set. Null or empty bytes give empty
    /// meta data.
    /// </summary>
    public static LevelMetaData LoadLevelMetaFromByteArray(byte[] p_meta, bool p_loadIcon)
    {
        LevelMetaData meta = new LevelMetaData();
        if (p_meta == null || p_meta.Length == 0)
        {
            return meta;
        }
        using (BinaryReader reader = new BinaryReader(new MemoryStream(p_meta)))
        {
            byte[] png = reader.ReadBytes(reader.ReadInt32());
            if (p_loadIcon && png.Length > 0)
            {
                meta.Icon = new Texture2D(2, 2);
                meta.Icon.LoadImage(png);
            }
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                string key = reader.ReadString();
                meta.MetaData[key] = reader.ReadString();
            }
        }
        return meta;
    }

    /// <summary>
    /// Position, size, the heightmap, and the alphamaps with each splat layer as an index into the
    /// texture array (-1 when its texture is not in the array).
    /// </summary>
    private static void WriteTerrain(BinaryWriter p_writer, Terrain p_terrain, Texture2D[] p_textures)
    {
        TerrainData data = p_terrain.terrainData;
        WriteVector3(p_writer, p_terrain.transform.position);
        int res = data.heightmapResolution;
        p_writer.Write(res);
        WriteVector3(p_writer, data.size);
        float[,] heights = data.GetHeights(0, 0, res, res);
        for (int y = 0; y < res; y++)
        {
            for (int x = 0; x < res; x++)
            {
                p_writer.Write(heights[y, x]);
            }
        }
        SplatPrototype[] splats = data.splatPrototypes;
        p_writer.Write(splats.Length);
        foreach (SplatPrototype splat in splats)
        {
            p_writer.Write(Array.IndexOf(p_textures, splat.texture));
        }
        int alphaRes = data.alphamapResolution;
        p_writer.Write(alphaRes);
        float[,,] alphamaps = data.GetAlphamaps(0, 0, alphaRes, alphaRes);
        for (int y = 0; y < alphaRes; y++)
        {
            for (int x = 0; x < alphaRes; x++)
            {
                for (int l = 0; l < splats.Length; l++)
                {
                    p_writer.Write(alphamaps[y, x, l]);
                }
            }
        }
    }

    /// <summary>
    /// Creates the saved terrain on a game object named "Terrain". A layer whose index is outside
    /// the texture array keeps no texture.
    /// </summary>
    private static void ReadTerrain(BinaryReader p_reader, Texture2D[] p_textures, Vector2[] p_sizes, Vector2[] p_offsets)
    {
        Vector3 position = ReadVector3(p_reader);
        TerrainData data = new TerrainData();
        int res = p_reader.ReadInt32();
        data.heightmapResolution = res;
        data.size = ReadVector3(p_reader);
        float[,] heights = new float[res, res];
        for (int y = 0; y < res; y++)
        {
            for (int x = 0; x < res; x++)
            {
                heights[y, x] = p_reader.ReadSingle();
            }
        }
        data.SetHeights(0, 0, heights);
        SplatPrototype[] splats = new SplatPrototype[p_reader.ReadInt32()];
        for (int i = 0; i < splats.Length; i++)
        {
            int index = p_reader.ReadInt32();
            splats[i] = new SplatPrototype();
            if (index >= 0 && index < p_textures.Length)
            {
                splats[i].texture = p_textures[index];
                splats[i].tileSize = p_sizes[index];
                splats[i].tileOffset = p_offsets[index];
            }
        }
        int alphaRes = p_reader.ReadInt32();
        data.alphamapResolution = alphaRes;
        data.splatPrototypes = splats;
        float[,,] alphamaps = new float[alphaRes, alphaRes, splats.Length];
        for (int y = 0; y < alphaRes; y++)
        {
            for (int x = 0; x < alphaRes; x++)
            {
                for (int l = 0; l < splats.Length; l++)
                {
                    alphamaps[y, x, l] = p_reader.ReadSingle();
                }
            }
        }
        data.SetAlphamaps(0, 0, alphamaps);
        LE_TerrainManager.CreateTerrain(data).transform.position = position;
    }

    private static void WriteVector3(BinaryWriter p_writer, Vector3 p_v)
    {
        p_writer.Write(p_v.x);
        p_writer.Write(p_v.y);
        p_writer.Write(p_v.z);
    }

    private static Vector3 ReadVector3(BinaryReader p_reader)
    {
        return new Vector3(p_reader.ReadSingle(), p_reader.ReadSingle(), p_reader.ReadSingle());
    }
}
