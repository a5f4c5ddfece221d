// Stand-in for the DFP (DoubleClick for Publishers) banner-ad manager: there is no banner service here, so Instance is null; not the vendor's code.
using UnityEngine;

public class DFPManager : MonoBehaviour
{
    public static DFPManager Instance { get { return null; } }
}
