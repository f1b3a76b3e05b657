/*
 * An empty MonoBehaviour: Start and Update contain no code, so attaching it has no effect.
 */
using UnityEngine;

//道具属性表
public class PropAttributeConfigs : MonoBehaviour
{
  void Start()
  {

  }
	
  void Update()
  {
		
  }
}
