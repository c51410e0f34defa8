using System;
using System.Collections;
using UnityEngine;

namespace IXNETEC.Managers
{
    /// <summary>
    /// Screen effects for currency rewards. Nothing is drawn here, but each effect still lasts
    /// EffectTime seconds and then runs its callback, so rewards paid on arrival are paid.
    /// </summary>
    public class EffectManager : MonoBehaviour
    {
        public float EffectTime = 1f;

        public void MassiveCoinEffect(Action cb = null)
        {
            this.PlayEffect("MassiveCoin", cb);
        }

        public void MassiveGemEffect(Action cb = null)
        {
            this.PlayEffect("MassiveGem", cb);
        }

        public void MassiveLearningEffect(Action cb = null)
        {
            this.PlayEffect("MassiveLearning", cb);
        }

        public void MassiveTokenEffect(Action cb = null)
        {
            this.PlayEffect("MassiveToken", cb);
        }

        /// <summary>
        /// Gems fly from a world position to the HUD; onArrive runs when they land.
        /// </summary>
        public void UIPopGemEffect(Vector3 from, long amount, Action onArrive)
        {
            this.PlayEffect("UIPopGem " + amount, onArrive);
        }

        private void PlayEffect(string effectName, Action cb)
        {
            Debug.Log("Effect: " + effectName);
            StartCoroutine(EndEffect(cb));
        }

        private IEnumerator EndEffect(Action cb)
        {
            yield return new WaitForSeconds(this.EffectTime);
            if (cb != null)
            {
                cb();
            }
        }
    }
}
