/*
 * Shows one bottle in the shop grid. Init stores the bottle's data and calls UpdateView, which
 * builds a 3D model of the bottle under modelRoot, tints it by unlock state, and switches the VIP,
 * ads-counter and current-bottle border overlays on or off. Taps are passed out through onClick
 * with the stored data. At Start it also logs child names and changes or hides some text and dot
 * objects found six parents up.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

public class ShopBottleItemView : MonoBehaviour, IPointerClickHandler
{
    #region Inspector
    
    [SerializeField]
    Image bgImage;
    
    [SerializeField]
    Image borderImage;
    
    [SerializeField]
    Image instaIconImage;
    
    [SerializeField]
    Image vipIconImage;

    [SerializeField]
    GameObject adsCountRoot;

    [SerializeField]
    Text adsCountText;

    [SerializeField]
    Transform modelRoot;

    [SerializeField]
    BottlesSettings bottlesSettings;

    #endregion
    
    public Action<BottleData> onClick;

    /// <summary>
    /// Null until Init runs. UpdateView returns early while it is null, and OnPointerClick passes
    /// it on as it is.
    /// </summary>
    private BottleData bottleData;
    public BottleData BottleData
    {
        get
        {
            return bottleData;
        }
    }
    
    /// <summary>
    /// The model instance and its material instance are owned here. CreateModel destroys both
    /// together before it builds a new model.
    /// </summary>
    private GameObject modelObj;
    private Material modelMat;

    #region MonoBehaviour functions

    private void Start()
    {
        // Logs every descendant's name, plus the text of those named Title, Text or text. Nothing
        // in this subtree is changed.
        Transform[] transforms = this.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++)
        {
            Debug.Log("单个瓶子=" + transforms[i].name + "=i=" + i);
            if (transforms[i].name == "Title")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
            }
            
            if (transforms[i].name == "Text")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
            }

            if (transforms[i].name == "text")
            {
                Debug.Log(transforms[i].GetComponent<Text>().text);
            }
                 
                
        }
        // Walks the whole subtree of the ancestor six levels up, which holds more than this cell,
        // so the changes below reach objects outside it.
        Transform[] parentTransforms = this.transform.parent.parent.parent.parent.parent.parent.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < parentTransforms.Length; i++)
        {
            Debug.Log("父节点=" + parentTransforms[i].name + "=i=" + i);

            if (parentTransforms[i].name == "Title")
            {
                Debug.Log(parentTransforms[i].GetComponent<Text>().text);
            }
            
            
            // Every object named Text under that ancestor is deactivated here, whatever it says.
            // If its text starts with RANDOM, the text is also replaced with a fixed string.
            if(parentTransforms[i].name=="Text")
            {
                Debug.Log(parentTransforms[i].GetComponent<Text>().text);
                parentTransforms[i].gameObject.SetActive(false);
                if (parentTransforms[i].GetComponent<Text>().text.StartsWith("RANDOM", StringComparison.Ordinal))
                {
                    parentTransforms[i].GetComponent<Text>().text = "随机抽取";
                }
                   
            }
            
            

            if (parentTransforms[i].name == "Text")
            {
                Debug.Log(parentTransforms[i].GetComponent<Text>().text);
                if (parentTransforms[i].GetComponent<Text>().text == "BOTTLES")
                {
                    parentTransforms[i].gameObject.SetActive(false);
                }
                   
            }
                    
            
            if (parentTransforms[i].name == "text")
            {
                Debug.Log(parentTransforms[i].GetComponent<Text>().text);
            }

                
            // Any object named Dot4 under that ancestor is hidden.
            if (parentTransforms[i].name == "Dot4")
            {
                
                parentTransforms[i].gameObject.SetActive(false);
            }
        }

        

    }

    private void Update()
    {
        
    }

    #endregion

    /// <summary>
    /// Initialize the cell.
    /// </summary>
    public void Init(BottleData bottleData)
    {
        // The model is rebuilt only when none exists yet or the bottle type has changed. Otherwise
        // the current model and material are reused and only the overlays are refreshed.
        var createModel = false;
        if (modelObj == null || this.bottleData.bottleType != bottleData.bottleType)
        {
            createModel = true;
        }

        this.bottleData = bottleData;
        UpdateView(createModel);
    }


    public void UpdateView(bool createModel = true)
    {
        if (bottleData == null)
            return;
        
        if(createModel)
            CreateModel(bottleData.bottleType);

        if (bottleData.groupType == EBottleGroupType.Premium)
        {
            vipIconImage.gameObject.SetActive(true);
        }

        var isUnlocked = GameData.Instance.IsBottleUnlocked(bottleData.bottleType);
        // For ad-unlocked bottles the counter shows how many ads are still needed. With a required
        // count of N and two ads already shown, it reads x(N-2). The counter is hidden once the
        // bottle is unlocked.
        if (bottleData.groupType == EBottleGroupType.ForAds)
        {
            adsCountRoot.SetActive(!isUnlocked);
            var d = GameData.Instance.GetBottleStateData(bottleData.bottleType);
            adsCountText.text = string.Format("x{0}", Constants.SHP_ADS_COUNT_FOR_UNLOCK - d.adsShowed);
        }

        // The border marks the bottle that GameData holds as the current one.
        borderImage.gameObject.SetActive(bottleData.bottleType == GameData.Instance.CurrentBottle);
        
        instaIconImage.gameObject.SetActive(false);
        SetIsUnlocked(isUnlocked);
    }

    private void CreateModel(EBottleType bottleType)
    {
        if (modelObj != null)
        {
            Destroy(modelObj);
            modelObj = null;
            Destroy(modelMat);
            modelMat = null;
        }

        var bottleData = bottlesSettings.GetBottleData(bottleType);
        if (bottleData == null)
            return;
            
        // Parented with worldPositionStays false and then zeroed locally, so the model sits at
        // modelRoot's origin.
        modelObj = Instantiate(bottleData.bottlePrefab, modelRoot, false);
        modelObj.transform.SetParent(modelRoot);
        modelObj.transform.localPosition = Vector3.zero;

        // Renderer.material returns a copy of the material for this object, which is why it is
        // destroyed along with the model. The default bottle gets no material, and SetIsUnlocked
        // returns before touching it.
        if (bottleType != EBottleType.BottleDefault)
            modelMat = modelObj.GetComponent<Renderer>().material;
            
        SetLayerRecursively(modelObj, LayerMask.NameToLayer("UI"));
    }

    private void SetLayerRecursively(GameObject go, int layerNumber) 
    {
        if (go == null) return;
        go.layer = layerNumber;
        
        // Passing true includes inactive children, and the result also contains the root itself.
        foreach (Transform tr in go.GetComponentsInChildren<Transform>(true)) 
        {
            tr.gameObject.layer = layerNumber;
        } 
    }

    private void SetIsUnlocked(bool isUnlocked)
    {
        if (bottleData.bottleType == EBottleType.BottleDefault)
            return;
        
        // Premium and unlocked bottles show in white. Locked ones are tinted black.
        if (isUnlocked || bottleData.groupType == EBottleGroupType.Premium)
        {
            modelMat.color = Color.white;
        }
        else
        {
            modelMat.color = Color.black;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(bottleData);
    }    
}
