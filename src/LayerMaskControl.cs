using UnityEngine;

public class LayerMaskControl : MonoBehaviour {

    public string LayerName;
    
    //是否改变所有子对象
    public bool ChangeAllChildren = true;

    /// <summary>
    /// Does nothing when LayerName is empty; otherwise puts this object, and its children when
    /// ChangeAllChildren is set, on that layer.
    /// </summary>
    public void _Reset()
    {
        if (LayerName == string.Empty)
        {
            return;
        }

        Transform[] AllObject = ChangeAllChildren ? GetComponentsInChildren<Transform>() : new Transform[] { transform };

        for (int i = 0; i < AllObject.Length; i++)
        {
            AllObject[i].gameObject.layer = LayerMask.NameToLayer(LayerName);
        }


    }

}
