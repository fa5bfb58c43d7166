/*
 * Keeps the player's skin sets and a floating text label. Awake maps seven names to sprite arrays,
 * and ChangeSkins copies one set's four sprites into the sibling Player, then shows the sprite for
 * its current state. Number keys 1–6 and a cycling button select skins. DisplayTextMesh shows a
 * message for two seconds, and a newer message restarts that timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    private Player player;
    //换装皮肤
    public Sprite[] skinsDefault;
    public Sprite[] skinsCat;
    public Sprite[] skinsPig;
    public Sprite[] skinsDog;
    public Sprite[] skinsHou;
    public Sprite[] skinsLaoshu;
    public Sprite[] skinsJyw;
    /// <summary>
    /// Each array is read at indexes 0–3 as walk frame 1, walk frame 2, jump and death, so every
    /// skin needs at least four sprites.
    /// </summary>
    public Dictionary<string, Sprite[]> skinsDic = new Dictionary<string, Sprite[]>();
    public TextMesh textMesh;

    private Sprite[] tempSkins;

    private int skinIndex;
    /// <summary>
    /// The same names in the same order as the keys added to skinsDic, indexed by ChangeSkinsByBtn.
    /// </summary>
    private string[] skinTypes;

    void Awake()
    {
        player = GetComponent<Player>();

        skinsDic.Add("default", skinsDefault);
        skinsDic.Add("cat", skinsCat);
        skinsDic.Add("pig", skinsPig);
        skinsDic.Add("dog", skinsDog);
        skinsDic.Add("hou", skinsHou);
        skinsDic.Add("laoshu", skinsLaoshu);
        skinsDic.Add("jinyw", skinsJyw);

        skinTypes = new string[7];
        skinTypes[0] = "default";skinTypes[1] = "cat";skinTypes[2] = "pig";skinTypes[3] = "dog";
        skinTypes[4] = "hou";skinTypes[5] = "laoshu";skinTypes[6] = "jinyw";
    }
    void Start()
    {
        textMesh.text = "";
        textMesh.gameObject.SetActive(false);
    }
    void Update()
    {    
        //换装
        if(player.enabled)
        {        
            // Works only while the Player component is enabled. The seventh name has no key here,
            // so only ChangeSkinsByBtn reaches it.
            if(Input.GetKeyDown(KeyCode.Alpha1))
            {
                ChangeSkins("default");
            }
            else if(Input.GetKeyDown(KeyCode.Alpha2))
            {
                ChangeSkins("cat");
            }
            else if(Input.GetKeyDown(KeyCode.Alpha3))
            {
                ChangeSkins("pig");
            }
            else if(Input.GetKeyDown(KeyCode.Alpha4))
            {
                ChangeSkins("dog");
            }
            else if(Input.GetKeyDown(KeyCode.Alpha5))
            {
                ChangeSkins("hou");
            }
            else if(Input.GetKeyDown(KeyCode.Alpha6))
            {
                ChangeSkins("laoshu");
            }
        }
    }
    void OnCollisionEnter2D(Collision2D other)
    {
    }
    public void DisplayTextMesh(string content)
    {
        textMesh.text = content;
        textMesh.gameObject.SetActive(true);
        // Stops any pending HideTextMesh, the only coroutine started here, so each new message
        // stays for the full 2 s.
        StopAllCoroutines();
        StartCoroutine(HideTextMesh());
    }
    IEnumerator HideTextMesh()
    {
        yield return new WaitForSeconds(2f); 
        textMesh.text = "";
        textMesh.gameObject.SetActive(false);
    }
    //初始化玩家本身
    public void Init()
    {
        textMesh.text = "";
        textMesh.gameObject.SetActive(false);
    }
    public Sprite[] ChangeSkins(string skinType)
    {
        if(skinsDic.TryGetValue(skinType) != null)
        {
            tempSkins = skinsDic.TryGetValue(skinType);
            player.normal1Png = tempSkins[0];
            player.normal2Png = tempSkins[1];
            player.jumpPng = tempSkins[2];
            player.deathPng = tempSkins[3];
            // Walking always shows walk frame 1 rather than the frame currently shown. A state
            // outside these cases leaves the renderer unchanged.
            switch(player.rioState)
            {
                case RioState.move:
                player.playerRenderer.sprite = tempSkins[0];
                break;
                case RioState.jump:
                player.playerRenderer.sprite = tempSkins[2];
                break;
                case RioState.death:
                player.playerRenderer.sprite = tempSkins[3];
                break;
            }
            return tempSkins;
        }
        else
        {
            Debug.Log("无此皮肤");
            return null;
        }
    }
    public void ChangeSkinsByBtn(Image img)
    {
        // skinIndex starts at 0, so the first press selects "cat", and "default" follows "jinyw"
        // after the wrap to 0.
        skinIndex++;
        if(skinIndex>6)
        {
            skinIndex = 0;
        }
        ChangeSkins(skinTypes[skinIndex]);
        // The button image previews the new skin's first walk sprite.
        img.sprite = player.normal1Png;
    }
}
