using UnityEngine;

public class LayerMaskControl : MonoBehaviour {

    public string LayerName;
    
    //是否改变所有子对象
    public bool ChangeAllChildren = true;

    /// <summary>
    /// Does nothing when LayerName is empty; otherwise puts this object and all its children on
    /// that layer.
    /// </summary>
    public void _Reset()
    {
        if (LayerName == string.Empty)
        {
            return;
        }

        Transform[] AllObject = GetComponentsInChildren<Transform>();

        for (int i = 0; i < AllObject.Length; i++)
        {
            // ChangeAllChildren is not checked here, so children are always changed.
            AllObject[i].gameObject.layer = LayerMask.NameToLayer(LayerName);
        }


    }

}
