using UnityEngine;

//解决编辑器报错问题
public class asdasd : StateMachineBehaviour
{
}
