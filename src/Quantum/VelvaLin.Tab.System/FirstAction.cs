using System;
using UnityEngine;

namespace VelvaLin.TabSystem
{
    [Serializable]
    public class FirstAction
    {
        public string openTab = "";

        [NonSerialized] internal bool isPerformed = false;
    }
}
