/*
 * Fills a menu gallery with one UI tile per icon of a chosen Set. Each Import method first runs
 * Clear to destroy the tiles under the holder, the first child of the first child of the MainMenu
 * object. It then records the chosen Set on the scene's AssetsHolder and instantiates galeryPrefab
 * once per icon, parenting each copy under the holder with that icon as its Image sprite. The ten
 * Import methods differ only in which of the ten Set fields they read, and every tile is named by
 * its icon index.
 */
using UnityEngine;

public class AssetImporterScript : MonoBehaviour
{
    public Material splashMat;

    /// <summary>
    /// Public, so Unity serializes these; each one is read by exactly one Import method, from
    /// veraApp1 in ImportCat through veraApp10 in ImportChristmasSet.
    /// </summary>
    public Set veraApp1;
    public Set veraApp2;
    public Set veraApp3;
    public Set veraApp4;
    public Set veraApp5;
    public Set veraApp6;
    public Set veraApp7;
    public Set veraApp8;
    public Set veraApp9;
    public Set veraApp10;

    /// <summary>
    /// Needs both an Image and a RectTransform, since each tile reads both with GetComponent.
    /// </summary>
    public GameObject galeryPrefab;

    /// <summary>
    /// Needs an active object named MainMenu with at least two levels of children, because
    /// GameObject.Find only sees active objects and GetChild(0) throws on a transform with no
    /// children.
    /// </summary>
    public void Clear()
    {
        var holder = GameObject.Find("MainMenu").transform.GetChild(0).GetChild(0).gameObject;
        int childCount = holder.transform.childCount;
        GameObject[] allChildren = new GameObject[childCount];


        // Children are copied out first because DestroyImmediate removes each one from the
        // hierarchy at once; destroying inside a GetChild(i) loop would shift later children down,
        // e.g. with four children it would destroy the first and third and leave the second and
        // fourth.
        for (int i = 0; i < childCount; i++)
        {
            allChildren[i] = holder.transform.GetChild(i).gameObject;
        }
        for (int i = 0; i < childCount; i++)
        {
            DestroyImmediate(allChildren[i]);
        }
    }

    public void ImportCat()
    {
        Clear();
        // With no AssetsHolder in the scene this throws, but only after Clear has already emptied
        // the gallery.
        FindObjectOfType<AssetsHolder>().importedSet = veraApp1;


        // The same holder Clear just emptied, looked up again.
        var holder = GameObject.Find("MainMenu").transform.GetChild(0).GetChild(0).gameObject;
        // An empty setIcons leaves the gallery empty, though importedSet has still changed.
        for (int i = 0; i < veraApp1.setIcons.Length; i++)
        {
            GameObject temp = Instantiate(galeryPrefab);
            // SetParent keeps the world transform by default, so the parent's scale can distort
            // the local scale; that is why the scale is set to one here and again below.
            temp.transform.SetParent(holder.transform);
            temp.GetComponent<RectTransform>().localScale = Vector3.one;

            temp.GetComponent<UnityEngine.UI.Image>().sprite = veraApp1.setIcons[i];


            // Every tile gets the same local position, so this code does not spread the tiles
            // across the holder.
            temp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            temp.GetComponent<RectTransform>().localScale = Vector3.one;
            // The icon index as text, e.g. the third icon's tile is named "2".
            temp.name = "" + i;
        }
    }
    /// <summary>
    /// Same steps as ImportCat, with veraApp2.
    /// </summary>
    public void ImportBirdSet()
    {
        Clear();
        FindObjectOfType<AssetsHolder>().importedSet = veraApp2;

        var holder = GameObject.Find("MainMenu").transform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < veraApp2.setIcons.Length; i++)
        {
            GameObject temp = Instantiate(galeryPrefab);
            temp.transform.SetParent(holder.transform);
            temp.GetComponent<RectTransform>().localScale = Vector3.one;

            temp.GetComponent<UnityEngine.UI.Image>().sprite = veraApp2.setIcons[i];


            temp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            temp.GetComponent<RectTransform>().localScale = Vector3.one;
            temp.name = "" + i;
        }
    }
    /// <summary>
    /// Same steps as ImportCat, with veraApp3.
    /// </summary>
    public void ImportLoveSet()
    {
        Clear();
        FindObjectOfType<AssetsHolder>().importedSet = veraApp3;

        var holder = GameObject.Find("MainMenu").transform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < veraApp3.setIcons.Length; i++)
        {
            GameObject temp = Instantiate(galeryPrefab);
            temp.transform.SetParent(holder.transform);
            temp.GetComponent<RectTransform>().localScale = Vector3.one;

            temp.GetComponent<UnityEngine.UI.Image>().sprite = veraApp3.setIcons[i];


            temp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            temp.GetComponent<RectTransform>().localScale = Vector3.one;
            temp.name = "" + i;
        }
    }
    /// <summary>
    /// Same steps as ImportCat, with veraApp4.
    /// </summary>
    public void ImportMusicSet()
    {
        Clear();
        FindObjectOfType<AssetsHolder>().importedSet = veraApp4;

        var holder = GameObject.Find("MainMenu").transform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < veraApp4.setIcons.Length; i++)
        {
            GameObject temp = Instantiate(galeryPrefab);
            temp.transform.SetParent(holder.transform);
            temp.GetComponent<RectTransform>().localScale = Vector3.one;

            temp.GetComponent<UnityEngine.UI.Image>().sprite = veraApp4.setIcons[i];


            temp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            temp.GetComponent<RectTransform>().localScale = Vector3.one;
            temp.name = "" + i;
        }
    }
    /// <summary>
    /// Same steps as ImportCat, with veraApp5.
    /// </summary>
    public void ImportButterflySet()
    {
        Clear();
        FindObjectOfType<AssetsHolder>().importedSet = veraApp5;

        var holder = GameObject.Find("MainMenu").transform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < veraApp5.setIcons.Length; i++)
        {
            GameObject temp = Instantiate(galeryPrefab);
            temp.transform.SetParent(holder.transform);
            temp.GetComponent<RectTransform>().localScale = Vector3.one;

            temp.GetComponent<UnityEngine.UI.Image>().sprite = veraApp5.setIcons[i];


            temp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            temp.GetComponent<RectTransform>().localScale = Vector3.one;
            temp.name = "" + i;
        }
    }
    /// <summary>
    /// Same steps as ImportCat, with veraApp6.
    /// </summary>
    public void ImportFlowerSet()
    {
        Clear();
        FindObjectOfType<AssetsHolder>().importedSet = veraApp6;

        var holder = GameObject.Find("MainMenu").transform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < veraApp6.setIcons.Length; i++)
        {
            GameObject temp = Instantiate(galeryPrefab);
            temp.transform.SetParent(holder.transform);
            temp.GetComponent<RectTransform>().localScale = Vector3.one;

            temp.GetComponent<UnityEngine.UI.Image>().sprite = veraApp6.setIcons[i];


            temp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            temp.GetComponent<RectTransform>().localScale = Vector3.one;
            temp.name = "" + i;
        }
    }
    /// <summary>
    /// Same steps as ImportCat, with veraApp7.
    /// </summary>
    public void ImportCarSet()
    {
        Clear();
        FindObjectOfType<AssetsHolder>().importedSet = veraApp7;

        var holder = GameObject.Find("MainMenu").transform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < veraApp7.setIcons.Length; i++)
        {
            GameObject temp = Instantiate(galeryPrefab);
            temp.transform.SetParent(holder.transform);
            temp.GetComponent<RectTransform>().localScale = Vector3.one;

            temp.GetComponent<UnityEngine.UI.Image>().sprite = veraApp7.setIcons[i];


            temp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            temp.GetComponent<RectTransform>().localScale = Vector3.one;
            temp.name = "" + i;
        }
    }
    /// <summary>
    /// Same steps as ImportCat, with veraApp8.
    /// </summary>
    public void ImportDollSet()
    {
        Clear();
        FindObjectOfType<AssetsHolder>().importedSet = veraApp8;

        var holder = GameObject.Find("MainMenu").transform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < veraApp8.setIcons.Length; i++)
        {
            GameObject temp = Instantiate(galeryPrefab);
            temp.transform.SetParent(holder.transform);
            temp.GetComponent<RectTransform>().localScale = Vector3.one;

            temp.GetComponent<UnityEngine.UI.Image>().sprite = veraApp8.setIcons[i];


            temp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            temp.GetComponent<RectTransform>().localScale = Vector3.one;
            temp.name = "" + i;
        }
    }
    /// <summary>
    /// Same steps as ImportCat, with veraApp9.
    /// </summary>
    public void ImportFairySet()
    {
        Clear();
        FindObjectOfType<AssetsHolder>().importedSet = veraApp9;

        var holder = GameObject.Find("MainMenu").transform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < veraApp9.setIcons.Length; i++)
        {
            GameObject temp = Instantiate(galeryPrefab);
            temp.transform.SetParent(holder.transform);
            temp.GetComponent<RectTransform>().localScale = Vector3.one;

            temp.GetComponent<UnityEngine.UI.Image>().sprite = veraApp9.setIcons[i];


            temp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            temp.GetComponent<RectTransform>().localScale = Vector3.one;
            temp.name = "" + i;
        }
    }
    /// <summary>
    /// Same steps as ImportCat, with veraApp10.
    /// </summary>
    public void ImportChristmasSet()
    {
        Clear();

        FindObjectOfType<AssetsHolder>().importedSet = veraApp10;

        var holder = GameObject.Find("MainMenu").transform.GetChild(0).GetChild(0).gameObject;
        for (int i = 0; i < veraApp10.setIcons.Length; i++)
        {
            GameObject temp = Instantiate(galeryPrefab);
            temp.transform.SetParent(holder.transform);
            temp.GetComponent<RectTransform>().localScale = Vector3.one;

            temp.GetComponent<UnityEngine.UI.Image>().sprite = veraApp10.setIcons[i];


            temp.GetComponent<RectTransform>().localPosition = Vector3.zero;
            temp.GetComponent<RectTransform>().localScale = Vector3.one;
            temp.name = "" + i;
        }
    }
}
