/*
 * Boss AI that passes Start and Update straight to BaseBossAi.
 */
using UnityEngine;

public class BakuAi : BaseBossAi 
{
	void Start()
    {
		base.Start();
    }
	void Update()
    {
        base.Update();
    }
}
