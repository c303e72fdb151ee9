/*
 * Plays the visuals for one BoardCard in battle: one-shot particle effects, the attack lunge, the
 * floating damage number, the sleep and replace markers, and lasting buff effects. Every one-shot
 * effect goes through PlayDynamicParticle. It takes an object from the battle manager's effect
 * cache by prefab name or instantiates one, shows it on this card for the configured Duration, and
 * hands it back with RecycleEffect. Buff effects stay in _buffObjects, keyed by skill id, until
 * they are switched off or OnRecycle runs. HasForbidSkillMark and GetBuffSkill read that same map.
 * Awake must run before the other methods because it fills the manager, card, map and damage
 * image.
 */
using Auxiliary;
using Auxiliary.Awaiters;
using Auxiliary.Attribute;
using Config.Script;
using DG.Tweening;
using Extensions;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CardBattle
{
    public class BoardCardAnimController : MonoBehaviour
    {
        private CardBattle _manager;
        private BoardCard _card;

        #region 动态属性
        private Tweener _moveTweenerAtt;
        private Tweener _scaleTweenerAtt;
        #endregion

        #region Mark相关属性
        [SerializeField]
        [FieldName("Sleep动画")]
        private GameObject _sleepAnimObj;
        #endregion

        [SerializeField]
        [FieldName("伤害数字动画")]
        private GameObject _hurtAnimObj;
        [SerializeField]
        [FieldName("可被替换动画")]
        private GameObject _replaceAnimObj;
        private Image _damageImg;
        private Tweener _hurtLargeTweener;
        private Tweener _hurtSmallTweener;
        private const float _moveDuration = 0.8f;
        private const float _scaleDuration = 0.35f;
        private const float _delayTime = 0.2f;
        /// <summary>
        /// Maps a skill id to the live buff effect shown on this card. An id is present only while
        /// PlayChangeBuffAnim has it switched on with a configured BuffParticle.
        /// </summary>
        private Dictionary<int, GameObject> _buffObjects;

        public void Awake()
        {
            _manager = CardBattle.Instance;
            _card = GetComponent<BoardCard>();
            _buffObjects = new Dictionary<int, GameObject>();

            // Child index 1 of the hurt object holds the damage digits, so _hurtAnimObj must be
            // assigned in the inspector.
            _damageImg = _hurtAnimObj.transform.GetChildComponent<Image>(1);
        }

        /// <summary>
        /// 是否存在禁止Skill的记号
        /// </summary>
        /// <returns></returns>
        public bool HasForbidSkillMark()
        {
            // Returns true when any stored buff's skill config has the Silent mark effect, and
            // false when no buff is stored.
            var skillCfgs    = _manager.CardSkillCfgs.Cont;
            return _buffObjects.Any(x => skillCfgs[x.Key].MarkEffect == MarkEffect.Silent);
        }

        /// <summary>
        /// 谁继续继续Buff或SpecialBuff, 从卡牌中取一个
        /// </summary>
        /// <returns></returns>
        public CardSkillCfg GetBuffSkill()
        {
            // Uses the first key in dictionary enumeration order. With no buff stored,
            // FirstOrDefault yields 0, so config entry 0 is looked up.
            var skillCfg    = _manager.CardSkillCfgs.Cont[_buffObjects.Keys.FirstOrDefault()];
            return skillCfg;
        }

        public async Task PlayAdmissionAnim()
        {
            var particle    = _manager.CardBatCfg.Cont.AdmissionParticle;
            await PlayDynamicParticle(particle);
        }

        public async Task PlayDieAnim()
        {
            var particle    = _manager.CardBatCfg.Cont.DieParticle;
            await PlayDynamicParticle(particle);
        }

        public async Task PlayAttackAnim(RectTransform targetRect)
        {
            var selfRect            = _card.transform as RectTransform;
            var battleFieldRect     = _manager.BattleField.GetComponent<RectTransform>();
            var selfPreParent       = transform.parent;
            
            #region 走向动画
            // Moves the card under the battle field with worldPositionStays set, so it keeps its
            // on-screen position while the tween carries it toward the target.
            selfRect.SetParent(battleFieldRect, true);

            // Both tweens start paused and are not auto-killed, so they can be reversed. When the
            // 0.8 s move finishes, both play backwards. When the move is back at its start,
            // OnRewind restores the old parent and kills the move tween. The closure reads
            // _scaleTweenerAtt when it runs, so it sees the scale tween assigned just below.
            _moveTweenerAtt         = _card.transform.DOMove(targetRect.transform.position, _moveDuration).SetAutoKill(false).Pause()
                                        .OnRewind(() =>
                                        {
                                            selfRect.SetParent(selfPreParent, true);
                                            _moveTweenerAtt.Kill();
                                        })
                                        .OnComplete(() =>
                                        {
                                            _moveTweenerAtt.PlayBackwards();
                                            _scaleTweenerAtt.PlayBackwards();
                                        });
            _scaleTweenerAtt        = transform.DOScale(1.7f, _scaleDuration).SetAutoKill(false).Pause();
            _moveTweenerAtt.Play();
            _scaleTweenerAtt.Play();

            // The task's length comes only from its waits: 0.2 s, then the attack particle's
            // Duration, then 0.2 s twice. The move tween runs on its own clock, 0.8 s each way.
            await AsyncTools.GetAwaiter(_delayTime);
            #endregion

            #region 攻击动画
            var particle            = _manager.CardBatCfg.Cont.AttackParticle;

            await PlayDynamicParticle(particle);
            #endregion

            #region 返回动画
            await AsyncTools.GetAwaiter(_delayTime);

            await AsyncTools.GetAwaiter(_delayTime);
            #endregion
        }

        public async Task PlayBeAttackAnim()
        {
            var particle            = _manager.CardBatCfg.Cont.BeAttackParticle;

            await PlayDynamicParticle(particle);
        }

        public async Task PlayHurtAnim(int damage)
        {
            _damageImg.sprite       = _manager.GetNumberAsset<Sprite>(NumSize.Medium, damage);
            // Both hurt tweeners are built once and reused on later hits. The large one scales the
            // number to 1.5 over 0.4 s. Starting it shows the number and the aimed effect, and its
            // completion starts the small tween.
            _hurtLargeTweener       = _hurtLargeTweener ?? _hurtAnimObj.transform.DOScale(1.5f, 0.4f).Pause().SetEase(Ease.OutCubic).SetAutoKill(false)
                                        .OnPlay(ShowHurtAnim)
                                        .OnComplete(PlaySmallTweener);
            // The small step scales to 1.1 over 0.2 s. RewindHurtTween then hides everything and
            // returns both tweens to their start. The total is 0.4 + 0.2 = 0.6 s, which matches
            // the wait below.
            _hurtSmallTweener       = _hurtSmallTweener ?? _hurtAnimObj.transform.DOScale(1.1f, _delayTime).Pause().SetEase(Ease.InCubic).SetAutoKill(false)
                                        .OnComplete(RewindHurtTween);
            _hurtLargeTweener.PlayForward();

            await AsyncTools.GetAwaiter(0.6f);    
        }
        
        public async Task PlayUseSkillAnim(int skillId)
        {
            var skillCfg            = _manager.CardSkillCfgs.Cont[skillId];
            var particle            = skillCfg.PrepareParticle;

            // The prepare and cast effects run one after the other. A missing prefab in either one
            // skips that step with no wait.
            await PlayDynamicParticle(particle);

            particle                = skillCfg.CastParticle;

            await PlayDynamicParticle(particle);
        }

        public void PlayChangeBuffAnim(int skillId, bool isOn)
        {
            if (isOn)
            {
                var buffObj             = _manager.CardSkillCfgs.Cont[skillId].BuffParticle;
                // If no BuffParticle is configured, nothing is stored, so the skill does not count
                // for HasForbidSkillMark or GetBuffSkill.
                if (buffObj)
                {
                    // Reuses a cached effect by prefab name and instantiates only on a cache miss.
                    // Re-applying the same skill recycles the old stored object and replaces it.
                    var cacheBuff           = _manager.GetCacheEffect(buffObj.name) ?? Instantiate(buffObj);
                    if (!_buffObjects.ContainsKey(skillId))
                    {
                        _buffObjects.Add(skillId, cacheBuff);
                    }
                    else
                    {
                        _manager.RecycleEffect(_buffObjects[skillId]);
                        _buffObjects[skillId]   = cacheBuff;
                    }

                    var buffTransform       = cacheBuff.transform;
                    // Local placement keeps the prefab's own offsets relative to the card, and
                    // making it the last sibling draws it above the card's other children.
                    buffTransform.SetParent(transform, false);
                    buffTransform.SetAsLastSibling();
                    cacheBuff.SetActive(true);
                }
            }
            else
            {
                // Switching off an id that is not stored does nothing.
                if (_buffObjects.TryGetValue(skillId, out GameObject buffObj))
                {
                    _manager.RecycleEffect(buffObj);
                    _buffObjects.Remove(skillId);
                }
            }
        }

        public async Task PlayApplySkillAnim(int skillId)
        {
            var skillCfg            = _manager.CardSkillCfgs.Cont[skillId];
            var particle            = skillCfg.ApplySkillParticle;

            await PlayDynamicParticle(particle);
        }

        public async Task PlayTriggerBuffAnim(int skillId)
        {
            var skillCfg            = _manager.CardSkillCfgs.Cont[skillId];
            var particle            = skillCfg.BuffTriggerParticle;

            await PlayDynamicParticle(particle);
        }

        public void PlaySleepAnim(bool isShow)
        {
            _sleepAnimObj.gameObject.SetActive(isShow);

        }

        public void PlayReplaceAnim(bool isShow)
        {
            _replaceAnimObj.gameObject.SetActive(isShow);
        }

        /// <summary>
        /// 回收信息
        /// </summary>
        public void OnRecycle()
        {
            _sleepAnimObj.SetActive(false);
            _replaceAnimObj.SetActive(false);
            // Only the large tweener is checked because PlayHurtAnim creates both hurt tweeners
            // together. Rewinding hides a number left over from an unfinished hit.
            if (_hurtLargeTweener != null) RewindHurtTween();

            //缓存buff特效
            foreach (var buff in _buffObjects)
            {
                // Every buff effect goes back to the manager's cache and the map is emptied, so a
                // reused card starts with no buffs and no Silent mark.
                _manager.RecycleEffect(buff.Value);
            }
            _buffObjects.Clear();
        }

        /// <summary>
        /// 播放动态生成的粒子特效
        /// </summary>
        /// <param name="particle"></param>
        private async Task PlayDynamicParticle(SkillParticle particle)
        {
            // If the config has no prefab, this returns at once and callers wait for nothing.
            if (particle.Prefab)
            {
                var dynamicObj          = _manager.GetCacheEffect(particle.Prefab.name) ?? Instantiate(particle.Prefab);
                var dynamicTransform    = dynamicObj.transform;
                // The same local placement and last-sibling order as buff effects, so the effect
                // draws on top of the card.
                dynamicTransform.SetParent(transform, false);
                dynamicTransform.SetAsLastSibling();
                // When an effect is flagged IsEnemyDiff, its z rotation is 180° on a card whose
                // fighter is the Player and 0 otherwise, so one prefab can face either side.
                if (particle.IsEnemyDiff)
                {
                    dynamicTransform.localEulerAngles = _card.BoardBox.Board.Fighter.Type == FighterType.Player ? Vector3.forward * 180 : Vector3.zero;
                }
                dynamicObj.SetActive(true);
                // The object stays shown for particle.Duration seconds and then returns to the
                // cache. The caller's await covers that whole span.
                await AsyncTools.GetAwaiter(particle.Duration);
                _manager.RecycleEffect(dynamicObj);
            }
        }

        /// <summary>
        /// 显示伤害动画
        /// </summary>
        private void ShowHurtAnim()
        {
            ShowHurtAnim(true);
        }

        private void PlaySmallTweener()
        {
            _hurtSmallTweener.Play();
        }

        private void ShowHurtAnim(bool isShow)
        {
            _hurtAnimObj.SetActive(isShow);
            // The damage number and the board box's aimed effect are always shown and hidden
            // together.
            _card.BoardBox.PlayAimedAnim(isShow);
        }

        private void RewindHurtTween()
        {
            ShowHurtAnim(false);
            // Both scale tweens return to their start values, so the number is at its base scale
            // for the next hit.
            _hurtLargeTweener.Rewind();
            _hurtSmallTweener.Rewind();
        }
    }
}
