/*
 * Turns table indices into loaded assets: it looks up rows through TableManager, builds a
 * Resources path from their file-name fields, and loads textures or instantiates prefabs. The
 * texture loaders substitute a blank 10x10 texture when a row or asset is missing, so they never
 * return null. The fish and tackle loaders instantiate a model, attach a controller component and
 * move the hierarchy onto a render layer, and they can return null. Effects go through
 * PoolManager, which gets a pool created lazily for each effect name.
 */
using UnityEngine;

public class ResourceManager : SingletonMonoBehaviour<ResourceManager>
{
    /// <summary>
    /// Returns whatever Resources.Load finds at the path, or null when no asset is there; the asset
    /// is not instantiated.
    /// </summary>
    public Object Load(string pathName)
    {
        Object source = null;

        source = Resources.Load(pathName);

        return source;
    }

    /// <summary>
    /// Destroys the object immediately rather than at the end of the frame.
    /// </summary>
    public void UnLoad(GameObject go)
    {
        GameObject.DestroyImmediate(go);
    }        

    /// <summary>
    /// 아이템 타입별 매칭된 아이콘 이미지 UI를 위해서 텍스쳐 리턴한다.
    /// </summary>
    public Texture2D LoadItemIcon(string type, long idx)
    {
        Texture2D texture = null;
        
        // Each branch compares type with an ItemType enum name. Rod and reel indices point at
        // enchant rows, so a second lookup fetches the base rod or reel, whose texture field names
        // the icon.
        if(type == Global.ItemType.rod.ToString())
        {
            TBRodEnchant entity = TableManager.Instance.GetRodEnchant(idx);
            if (entity != null)
            {
                TBRod rodEntity = TableManager.Instance.GetRod(entity.RodIdx);
                if (rodEntity != null)
                {
                    texture = Resources.Load("Icon/Item/rod/" + rodEntity.UnityTextureRod) as Texture2D;
                }
            }
        }
        else if(type == Global.ItemType.reel.ToString())
        {
            TBReelEnchant entity = TableManager.Instance.GetReelEnchant(idx);
            if (entity != null)
            {
                TBReel reelEntity = TableManager.Instance.GetReel(entity.ReelIdx);
                if (reelEntity != null)
                {
                    texture = Resources.Load("Icon/Item/reel/" + reelEntity.UnityTextureReelBody) as Texture2D;
                }
            }
        }

        else if (type == Global.ItemType.fish_line.ToString())
        {
            TBFishLine entity = TableManager.Instance.GetFishLine(idx);
            if (entity != null)
            {
                // For example, type "fish_line" with a row whose UnityFile is "line_a" loads
                // "Icon/Item/fishline/line_a".
                texture = Resources.Load("Icon/Item/fishline/" + entity.UnityFile) as Texture2D;
            }
        }
        else if (type == Global.ItemType.fish_bait.ToString())
        {
            TBFishBait entity = TableManager.Instance.GetFishBait(idx);
            if (entity != null)
            {
                texture = Resources.Load("Icon/Item/fishbait/" + entity.UnityFile) as Texture2D;
            }
        }
        else if (type == Global.ItemType.ground_bait.ToString())
        {
            TBGroundBait entity = TableManager.Instance.GetGroundBait(idx);
            if (entity != null)
            {
                texture = Resources.Load("Icon/Item/groundbait/" + entity.UnityFile) as Texture2D;
            }
        }
        else if (type == Global.ItemType.boost.ToString())
        {
            TBBooster entity = TableManager.Instance.GetBooster(idx);
            if (entity != null)
            {
                texture = Resources.Load("Icon/Item/boost/" + entity.UnityFile) as Texture2D;
            }
        }
        else if (type == Global.ItemType.ticket.ToString())
        {
            TBTicket entity = TableManager.Instance.GetTicket(idx);
            if (entity != null)
            {
                texture = Resources.Load("Icon/Item/ticket/" + entity.UnityFile) as Texture2D;
            }
        }
        else if (type == Global.ItemType.currency.ToString())
        {
            TBCurrency entity = TableManager.Instance.GetCurrency(idx);
            if (entity != null)
            {
                // Currency icons sit directly under Icon/, not under Icon/Item/.
                texture = Resources.Load("Icon/" + entity.UnityFile) as Texture2D;
            }
        }

        // Unknown types, missing rows and missing assets all end here with a blank 10x10 texture,
        // so callers never receive null.
        if (texture == null)
        {
            texture = new Texture2D(10, 10);
        }

        return texture;
    }

    public Texture2D LoadWorldMap(long mapIdx)
    {
        Texture2D texture = null;

        // Follows the same rule: a missing map row or file yields a blank 10x10 texture.
        TBMap mapEntity = TableManager.Instance.GetMap(mapIdx);
        if (mapEntity != null)
        {
            texture = Resources.Load("WorldMap/" + mapEntity.UnityWorldFile) as Texture2D;
        }

        if (texture == null)
        {
            texture = new Texture2D(10, 10);
        }

        return texture;
    }

    public Texture2D LoadWaterTank(long aquaiumIdx, bool isCheckMain = false)
    {
        Texture2D texture = null;

        TBAquarium aquaEntity = TableManager.Instance.GetAquarium(aquaiumIdx);
        if(aquaEntity != null)
        {
            // isCheckMain loads the full image; otherwise the "_s" variant is loaded, so NameCode
            // "tank1" gives "Watertank/tank1_s".
            if (isCheckMain)
            {
                texture = Resources.Load("Watertank/" + aquaEntity.NameCode) as Texture2D;
            }
            else
            {
                texture = Resources.Load("Watertank/" + aquaEntity.NameCode + "_s") as Texture2D;
            }
        }

        if(texture == null)
        {
            texture = new Texture2D(10, 10);
        }

        return texture;
    }

    public Texture2D LoadFishUIIcon(long fishIdx)
    {
        Texture2D texture = null;

        TBFish fishEntity = TableManager.Instance.GetFish(fishIdx);
        if (fishEntity != null)
        {
            // Uses the fish row's IconFile, not the UnityFile that LoadFish uses for the model.
            texture = Resources.Load("Icon/Fish/" + fishEntity.IconFile) as Texture2D;
        }

        if (texture == null && texture == null)
        {
            texture = new Texture2D(10, 10);
        }

        return texture;
    }

    /// <summary>
    /// poolmanager load - spawn  이펙트 리턴해 주는 메서드를 만들어줌 
    /// </summary>
    public GameObject SpawnPoolEffect(string effectName, Vector3 positon, Quaternion rotation, bool loop = false)
    {
        // The first use of an effect name loads Effect/<name> and registers a pool that holds one
        // copy; the name is both the pool key and the resource path.
        if (!PoolManager.Instance.IsGameObjectPool(effectName))
        {
            GameObject source = (GameObject)Resources.Load("Effect/" + effectName);
            PoolManager.Instance.SetGameObjectPool(effectName, source, 1);
        }

        GameObject go = PoolManager.Instance.SpawnGameObject(effectName, positon, rotation);

        // Pooled copies keep their added components, so PoolEffectDespawn is added only on a
        // copy's first spawn and is reused after that.
        PoolEffectDespawn scriptPoolEffectDespawn = go.GetComponent<PoolEffectDespawn>();
        if (scriptPoolEffectDespawn == null)
        {
            scriptPoolEffectDespawn = go.AddComponent<PoolEffectDespawn>();
        }

        if (scriptPoolEffectDespawn != null)
        {
            // Play is given the effect name and loop flag; that name is also the key
            // DespawnPoolEffect needs.
            scriptPoolEffectDespawn.Play(effectName, loop);
        }

        return go;
    }

    /// <summary>
    /// effectName must match the name used when spawning, or the call does nothing.
    /// </summary>
    public void DespawnPoolEffect(string effectName, GameObject go)
    {
        PoolManager.Instance.DespwanGameObject(effectName, go);
    }

    /// <summary>
    /// 생선 UI 전용 로드
    /// </summary>
    public GameObject LoadUIFish(long fishGradeIdx = 1)
    {
        // 게임 Fish Load
        var go = LoadFish(fishGradeIdx);

        if (go != null)
        {
            // The model gets a UIFishController, and its root and active descendants move to the
            // UI layer; GetComponentsInChildren<Transform> includes the root itself but skips
            // inactive children.
            UIFishController scriptUIFishController = go.AddComponent<UIFishController>();
            if(scriptUIFishController != null)
            {
                go.layer = LayerMask.NameToLayer("UI");
                var tList = go.GetComponentsInChildren<Transform>();
                for (int i = 0; i <= tList.Length - 1; i++)
                {
                    tList[i].gameObject.layer = LayerMask.NameToLayer("UI");
                }

                return go;
            }
        }

        return null;
    }

    public GameObject LoadFishRun(long fishGradeIdx = 1)
    {
        // 게임 Fish Load
        var go = LoadFish(fishGradeIdx);

        if (go != null)
        {
            // Works like LoadUIFish but attaches FishRunController instead, on the same UI layer.
            FishRunController scriptFishRunController = go.AddComponent<FishRunController>();
            if (scriptFishRunController != null)
            {
                go.layer = LayerMask.NameToLayer("UI");
                var tList = go.GetComponentsInChildren<Transform>();
                for (int i = 0; i <= tList.Length - 1; i++)
                {
                    tList[i].gameObject.layer = LayerMask.NameToLayer("UI");
                }

                return go;
            }
        }

        return null;
    }

    /// <summary>
    /// 낚시대(로드 뿐만 아니라) UI 전용
    /// </summary>
    public GameObject LoadUITackle(long rodItemIdx, long reelItemIdx, bool isLayerChange)
    {
        TBRodEnchant tbRodEnchant = TableManager.Instance.GetRodEnchant(rodItemIdx);
        TBReelEnchant tbReelEnchant = TableManager.Instance.GetReelEnchant(reelItemIdx);

        // Rod and reel indices refer to enchant rows; the base rod and reel rows hold the file and
        // texture names.
        TBRod tbRod = TableManager.Instance.GetRod(tbRodEnchant.RodIdx);
        TBReel tbReel = TableManager.Instance.GetReel(tbReelEnchant.ReelIdx);
        if (tbRod != null)
        {
            string pathName = "Rod/" + tbRod.UnityFileRod;
            // A reel of type "bait" selects the "_r" variant of the rod prefab, so UnityFileRod
            // "rod01" becomes "Rod/rod01_r".
            if (tbReel.ReelType == "bait")
            {
                pathName += "_r";
            }

            if (AppSettings.Instance.IsDebug)
            {
                Debug.Log("LoadUITackle pathName = " + pathName.ToString());
            }

            GameObject source = (GameObject)GameObject.Instantiate(ResourceManager.Instance.Load(pathName), Vector3.one, Quaternion.identity);

            UITackleController scriptUITackleController = source.AddComponent<UITackleController>();
            if (scriptUITackleController != null)
            {
                scriptUITackleController.Create(tbRod.UnityTextureRod, tbRod.UnityFileGrip, tbRod.UnityTextureGrip, tbReel.ReelType,
                                                tbReel.UnityFileReel, tbReel.UnityTextureReelBody, tbReel.UnityTextureReelHandle);

                // The default layer is FishTackle, and isLayerChange selects MyBagShopFishTackle;
                // either one is applied to the root and every active descendant.
                string layerName = "FishTackle";
                if (isLayerChange)
                {
                    layerName = "MyBagShopFishTackle";
                }

                source.layer = LayerMask.NameToLayer(layerName);
                var tList = source.GetComponentsInChildren<Transform>();
                for (int i = 0; i <= tList.Length - 1; i++)
                {
                    tList[i].gameObject.layer = LayerMask.NameToLayer(layerName);
                }

                return source;
            }
        }

        // Reached with null when the base rod row is missing.
        return null;
    }

    #region Game Fish
    /// <summary>
    /// 게임안의 Fish를 만들어줌
    /// </summary>
    private GameObject LoadFish(long fishGradeIdx = 1)
    {
        // Makes two lookups: the grade row gives FishIdx, and the fish row gives the prefab name
        // under Fish/ and the scale.
        TBFishGrade tbFishGradeEntity = TableManager.Instance.GetFishGrade(fishGradeIdx);
        if (tbFishGradeEntity != null)
        {
            TBFish tbFishEntity = TableManager.Instance.GetFish(tbFishGradeEntity.FishIdx);
            if (tbFishEntity != null)
            {
                var fileName = tbFishEntity.UnityFile;
                var pathName = "Fish/" + fileName;

                UnityEngine.Object source = Resources.Load(pathName);
                if (source != null)
                {
                    GameObject go = Instantiate(source, Vector3.zero, Quaternion.identity) as GameObject;
                    // 2016.03.02
                    // Fish 스케일링
                    var scaleFish = tbFishEntity.UnityScale / 100f;
                    // UnityScale is a percentage: 150 gives a uniform scale of 1.5, and 100 leaves
                    // the prefab at 1; dividing by 100f keeps the fraction.
                    go.transform.localScale = new Vector3(scaleFish, scaleFish, scaleFish);

                    return go;
                }
            }
        }

        // Returns null when the grade row, fish row or prefab is missing; every caller checks for
        // that before adding a controller.
        return null;
    }
    #endregion

    public GameObject LoadWaterTankUIFish(long fishGradeIdx = 1)
    {
        var go = LoadFish(fishGradeIdx);

        if (go != null)
        {
            UIWaterTankFishController scriptUIWaterTankFishController = go.AddComponent<UIWaterTankFishController>();
            if (scriptUIWaterTankFishController != null)
            {
                // Unlike the other fish loaders, this one uses the Fish layer and attaches a
                // UIWaterTankFishController.
                go.layer = LayerMask.NameToLayer("Fish");
                var tList = go.GetComponentsInChildren<Transform>();
                for (int i = 0; i <= tList.Length - 1; i++)
                {
                    tList[i].gameObject.layer = LayerMask.NameToLayer("Fish");
                }

                return go;
            }
        }

        return null;
    }
}
