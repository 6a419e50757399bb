/*
 * Shows a single bottle as a 3D model inside a scroller cell, black when the item is blocked and
 * white otherwise. UpdateByData stores the item data and calls RefreshCellView, which rebuilds the
 * model from bottlesSettings by bottle type and then sets its colour. The cell owns the spawned
 * model and its material copy, and destroys both before each rebuild.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;

public class DynamicBuyItemListData
{
    public DynamicBuyItemListData()
    {
        // New items start blocked until IsBlocked is set to false.
        IsBlocked = true;
    }

    public BottleData BottleData { get; set; }
    public bool IsBlocked { get; set; }
}

public class DynamicBuyItemListView : EnhancedScrollerCellView
{
    [SerializeField]
    private Transform modelRoot;
    [SerializeField]
    private BottlesSettings bottlesSettings;

    private DynamicBuyItemListData listItemData;

    private GameObject modelObj;
    private Material modelMat;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    public virtual void UpdateByData(DynamicBuyItemListData data)
    {
        listItemData = data;
        RefreshCellView();
    }

    public override void RefreshCellView()
    {
        if (listItemData == null)
        {
            return;
        }

        CreateModel(listItemData.BottleData.bottleType);
        SetIsBlockedBottle(listItemData.IsBlocked);
    }

    private void CreateModel(EBottleType bottleType)
    {
        // Renderer.material returns a per-object material copy, so the copy is destroyed along
        // with the model.
        if (modelObj != null)
        {
            Destroy(modelObj);
            modelObj = null;
            Destroy(modelMat);
            modelMat = null;
        }

        BottleData bottleData = bottlesSettings.GetBottleData(bottleType);

        // For a bottle type that bottlesSettings does not know, no model is created and modelObj
        // stays null.
        if (bottleData == null)
        {
            return;
        }

        modelObj = GameObject.Instantiate(bottleData.bottlePrefab, modelRoot, false);
        modelObj.transform.SetParent(modelRoot);
        modelObj.transform.localPosition = Vector3.zero;
        modelMat = modelObj.GetComponent<Renderer>().material;
        // Putting the model on the UI layer makes it visible in the UI.
        SetLayerRecursively(modelObj, LayerMask.NameToLayer("UI"));// Для того чтобы модель видно было в UI
    }
    
    // Применяется лейер для обьекта и для всех дочерних обьектов
    private void SetLayerRecursively(GameObject go, int layerNumber)
    {
        if (go == null)
        {
            return;
        }
        go.layer = layerNumber;
        
        // Passing true includes inactive children, and the result also holds go's own transform.
        foreach (Transform child in go.GetComponentsInChildren<Transform>(true))
        {
            child.gameObject.layer = layerNumber;
        }
    }

    /// <summary>
    /// Expects CreateModel to have set modelMat, since the colour is written to that material copy.
    /// </summary>
    private void SetIsBlockedBottle(bool isBlocked)
    {
        if (isBlocked)
        {
            modelMat.color = Color.black;
        }
        else
        {
            modelMat.color = Color.white;
        }
    }
    
    
}
