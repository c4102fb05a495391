/*
 * Caches one material per shader name. Get builds a material on the first request for a name and
 * returns the same instance afterwards; Dispose destroys every cached material and empties the
 * cache.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        /// <summary>
        /// Gets a material and creates it if it doesn't exist yet.
        /// </summary>
        /// <param name="shaderName">The name of the shader to build the material with</param>
        /// <returns>A material</returns>
        public Material Get(string shaderName)
        {
            Material material;

            // Shader.Find runs only on a cache miss; an unknown shader name throws, and nothing is
            // cached for it.
            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

                // The name keeps the text after the last slash, or the whole name if there is no
                // slash; for example, Hidden/FX/Bloom gives "PostFX - Bloom". DontSave keeps the
                // material out of saved scenes.
                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            var enumerator = m_Materials.GetEnumerator();

            while (enumerator.MoveNext())
            {
                var material = enumerator.Current.Value;
                GraphicsUtils.Destroy(material);
            }

            // Clearing after destroying makes later Get calls build fresh materials instead of
            // returning destroyed ones.
            m_Materials.Clear();
        }
    }
}
