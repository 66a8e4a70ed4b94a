/*
 * Exposes one imported Set of icons, images and a splash texture through a static Instance that
 * each Awake overwrites.
 */
using UnityEngine;

[System.Serializable]
public class Set
{
    public int setID;
    public string setName;
    public Texture2D splash;
    public Sprite[] setIcons;
    public Sprite[] setImages;
}

public class AssetsHolder : MonoBehaviour {

    public static AssetsHolder Instance;
    public Set importedSet;

	// Use this for initialization
	void Awake () {
        Instance = this;
    }
	
}
