/*
 * Changes the camera's background colour as it rises, cycling through BgColors in bands
 * PerBgColorLength high with a ShadeLength fade at the top of each band. Two copies of the
 * background sprite leapfrog upward so one is always above the other. Start must set up the
 * camera, tiles and band height before Update reads them.
 */
using EasyMessageSystem;
using System.Collections.Generic;
using UnityEngine;

public class GameBackgroundController : MessageSystemBehaviour
{
    Camera MainCamera;
    public List<Color> BgColors;
    float PerBgColorLength;
    public const float ShadeLength = 5f;

    public SpriteRenderer BgTexture;
    float BgTextureLength;
    List<GameObject> BgTextures = new List<GameObject>();
    int CurrentUseBgTextureIndex = 0;

    void Start()
    {
        InitCamera();
        InitBgTexture();
        InitPerBgColorLength();
    }
    void InitPerBgColorLength()
    {
        if (GameSceneConfig.Instance.Mode == GameMode.ChallengeMode)
            PerBgColorLength = 36.0f;
        else
            PerBgColorLength = 50.0f;
    }
    void InitCamera()
    {
        MainCamera = Camera.main;
        MainCamera.backgroundColor = BgColors[0];
    }
    void InitBgTexture()
    {
        // This is the tile height in world units: the sprite height times its y scale.
        BgTextureLength = BgTexture.size.y * BgTexture.transform.localScale.y;

        var newBgTexture = Instantiate(BgTexture.gameObject);
        newBgTexture.transform.parent = BgTexture.transform.parent;
        newBgTexture.transform.localScale = BgTexture.transform.localScale;

        BgTextures.Add(BgTexture.gameObject);
        BgTextures.Add(newBgTexture.gameObject);
        BgTextures[0].transform.position = Vector3.zero;
        InitNextBgTexture();
    }
    void InitNextBgTexture()
    {
        // The index alternates between the two tiles. With a height of 10, the tiles sit at 0 and
        // 10; when the camera passes 10, the index becomes 1 and tile 0 moves to 20.
        var pos = BgTextures[CurrentUseBgTextureIndex % 2].transform.position;
        pos.y += BgTextureLength;
        BgTextures[(CurrentUseBgTextureIndex + 1) % 2].transform.position = pos;
    }
    void Update()
    {
        ChangeBackgoundColor();
        CheckBgTexture();
    }
    void CheckBgTexture()
    {
        var camPos = (Vector2)MainCamera.transform.position;
        var nextPos = BgTextures[(CurrentUseBgTextureIndex + 1) % 2].transform.position;

        // At most one tile moves per frame.
        if (camPos.y > nextPos.y)
        {
            CurrentUseBgTextureIndex++;
            InitNextBgTexture();
        }
    }
    void ChangeBackgoundColor()
    {
        Vector2 camPos = MainCamera.transform.position;
        // Colours wrap by modulo. With 3 colours and bands of 50, y = 110 is index 2, colour 2,
        // and from 145 to 150 it fades into colour 0.
        int index = (int)(camPos.y / PerBgColorLength);
        // Blends over ShadeLength below each band boundary: with 36, the fade from colour 0 to 1
        // runs from 31 to 36, where colour 1 takes over.
        float shadeStartHeight = (index + 1) * PerBgColorLength - ShadeLength;

        if (camPos.y > shadeStartHeight)
            MainCamera.backgroundColor = Color32.Lerp(BgColors[index % BgColors.Count], BgColors[(index + 1) % BgColors.Count], (camPos.y - shadeStartHeight) / ShadeLength);
        else
            MainCamera.backgroundColor = BgColors[index % BgColors.Count];
    }
}
