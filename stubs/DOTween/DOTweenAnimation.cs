// Stand-in for DOTween's DOTweenAnimation component: the game only finds and destroys it, so it holds nothing.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
    }
}
