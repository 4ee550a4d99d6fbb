// Stand-in for DOTween's DOTweenAnimation component: a scene-set tween of its transform, played from Start.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { Move, LocalMove, Scale }

        public AnimationType animationType = AnimationType.Scale;
        public Vector3 endValueV3 = Vector3.one;
        public float duration = 1;
        public float delay;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public Ease easeType = Ease.OutQuad;
        public bool autoPlay = true;

        [System.NonSerialized]
        Tween m_tween;

        void Start()
        {
            if (!autoPlay)
            {
                return;
            }
            Tweener tw = animationType == AnimationType.Move ? transform.DOMove(endValueV3, duration)
                : animationType == AnimationType.LocalMove ? transform.DOLocalMove(endValueV3, duration)
                : transform.DOScale(endValueV3, duration);
            m_tween = tw.SetEase(easeType).SetLoops(loops, loopType).SetDelay(delay);
        }

        // The tween dies with the component.
        void OnDestroy()
        {
            if (m_tween != null)
            {
                m_tween.Kill(false);
            }
        }
    }
}
