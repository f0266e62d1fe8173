/*
 * On Update, sets the render queue of the shared material of every renderer in this hierarchy to
 * standardDepth plus depth, for example 3000 + 1 = 3001. If isOnce is set, the component then
 * disables itself.
 */
using UnityEngine;
public class ParticleSystemDepth : MonoBehaviour {
	
	// //特效排序深度值
    private int absoluteDepth=3001;
    private int standardDepth=3000;
	//相对偏移值         
	public int depth=1; 
    public  bool isOnce=true;
    /// <summary>
    /// Depth becomes zero, so the render queue equals r exactly.
    /// </summary>
    public void SetAbsoluteDepth(int r)
    {
        depth = 0;
        standardDepth = r;
    }
	void Update () {
	   SetRenderQueue(transform);  
	   if (isOnce)
	   {
		 this.enabled=false;  
	   }
	}
	private void SetRenderQueue(Transform mParent)
    {
        Renderer render = mParent.renderer;
        if (render != null && render.sharedMaterial != null)
        {
			absoluteDepth = standardDepth+depth;
            render.sharedMaterial.renderQueue = absoluteDepth;
        }
        foreach (Transform t in mParent)
        {
            SetRenderQueue(t);
        }
    }
}
