/*
 * Applies the account's chosen background. On Start it reads the "background" key and, if one is
 * set, puts the matching BackSet's texture on the material of the object named "_sprite_right",
 * then sets that material's render queue to 1000.
 */
using UnityEngine;

public class Background : MonoBehaviour {

    [System.Serializable]
    public class BackSet
    {
        public string name;
        public Texture right;

    }

    public BackSet[] backgrounds;
	
    void Start () {
        string prod = Game.Instance.m_account.get_key("background");
        if(!string.IsNullOrEmpty(prod))
            Select(prod);
        GameObject.Find("_sprite_right").renderer.material.renderQueue = 1000;
    }

    public void Select(string name)
    {
        foreach(BackSet f in backgrounds)
        {
            // The first set whose name matches wins; if no name matches, the texture is left
            // unchanged.
            if(f.name == name)
            {
                GameObject.Find("_sprite_right").renderer.material.mainTexture = f.right;
                break;
            }
        }
    }
}
