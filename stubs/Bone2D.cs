// Stand-in for the Bone2D skeletal animation plug-in's Armature: holds its material and the textures swapped onto named meshes.
using System.Collections.Generic;
using UnityEngine;

namespace Bone2D
{
    public class Armature : MonoBehaviour
    {
        // Exists from construction, so callers may use it before Awake.
        public Material[] materials = { new Material() };

        // Mesh names and their textures, kept as parallel lists so Instantiate copies them.
        List<string> m_meshNames = new List<string>();
        List<Texture2D> m_meshTextures = new List<Texture2D>();

        public void ChangeSpriteMesh(string mesh, Texture2D texture)
        {
            int i = m_meshNames.IndexOf(mesh);
            if (i < 0)
            {
                m_meshNames.Add(mesh);
                m_meshTextures.Add(texture);
            }
            else
            {
                m_meshTextures[i] = texture;
            }
        }

        // The texture last set on the mesh, or null.
        public Texture2D GetMeshTexture(string mesh)
        {
            int i = m_meshNames.IndexOf(mesh);
            return i < 0 ? null : m_meshTextures[i];
        }
    }
}
