/*
 * Positions particle effects and ticket locators relative to the TalnetroDevicePanel found among
 * its children. It lays them out again whenever that panel raises onPanelChangesEvent. Horizontal
 * offsets are fractions of half the panel width, corrected by the panel's extra width over a
 * 337.5-unit reference canvas. Vertical offsets are fractions of half the panel height. Objects
 * that live under the parent are briefly re-parented here, so their local position is set in this
 * canvas's space. They are then handed back with their world position kept. SetBoosterPosition
 * applies the same rule to InGameUI's booster glow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TALNETRO
{
    public class ParticleCameraCanvas : MonoBehaviour
    {
        /// <summary>
        /// Each pair gives the horizontal and vertical fractions for one object: the ticket
        /// particle, the level sparkle, the booster glow and the in-game ticket locator.
        /// </summary>
        private const float spTicketPartPosLeftFromCenter = .8948f, spTicketPartPosTopFromCenter = .81f,
            levelSparklePosRightFromCenter = .6258f, levelSparklePosTopFromCenter = .967f,
            boostSparkPosRightFromCenter = .461f, boostSparkPosTopFromCenter = .8757f,
            inGameTicketLocatorLeftFromCenter = .8835f, inGameTicketLocatorTopFromCenter = .89f;
        private TalnetroDevicePanel _devicePanel;

        [SerializeField] private GameObject _ticketParticleTop;
        [SerializeField] private GameObject _levelSparkleTop;
        [SerializeField] public GameObject inGameUITicketLocator;
        [SerializeField] public GameObject stripPanelTicketLocator;
        private GameObject _boostParticleObj;
        private Vector2 _referenceCanvas = new Vector2(337.5f, 600f);
        /// <summary>
        /// Subscribes to panel changes, but lays out immediately only when GetWidthToHeightMatch
        /// for 600/337.5 (about 1.78) returns exactly 1. Otherwise it waits for the panel event.
        /// </summary>
        private void OnEnable()
        {
            _devicePanel = this.GetComponentInChildren<TalnetroDevicePanel>();
            if (_devicePanel != null)
            {
                _devicePanel.onPanelChangesEvent += SetPositions;
                float refAspectRatio = _referenceCanvas.y / _referenceCanvas.x;
                if(ResolutionManager.Instance.GetWidthToHeightMatch(refAspectRatio)==1f){
                    SetPositions();
                }
            }
        }

        /// <summary>
        /// Unsubscribing here keeps a re-enable from adding a second handler.
        /// </summary>
        private void OnDisable()
        {
            if (_devicePanel != null)
            {
                _devicePanel.onPanelChangesEvent -= SetPositions;
            }
        }

        private void SetPositions()
        {
            if (_devicePanel != null)
            {
                RectTransform devicePanelRect = _devicePanel.GetComponent<RectTransform>();
                if (devicePanelRect != null)
                {
                    if (_ticketParticleTop != null)
                    {
                        // The width terms cancel, so x is always -168.75 times the fraction.
                        // Example: width 400 gives extraInX 31.25 and x = (-200 + 31.25) × 0.8948
                        // ≈ -151.0; height 700 gives y = 350 × 0.81 = 283.5.
                        float extraInX = (devicePanelRect.rect.width - _referenceCanvas.x) / 2f;
                        float ticketPartPosLeftPart = (-1f * devicePanelRect.rect.width / 2f + extraInX) * spTicketPartPosLeftFromCenter;
                        float ticketPartPosTopPart = devicePanelRect.rect.height / 2f * spTicketPartPosTopFromCenter;
                        _ticketParticleTop.transform.localPosition = new Vector3(ticketPartPosLeftPart, ticketPartPosTopPart, _ticketParticleTop.transform.localPosition.z);                
                    }
                    if(inGameUITicketLocator != null)
                    {
                        float extraInX = (devicePanelRect.rect.width - _referenceCanvas.x) / 2f;
                        float inGameTicketLocatorLeftPart = (-1f * devicePanelRect.rect.width / 2f + extraInX) * inGameTicketLocatorLeftFromCenter;
                        float inGameTicketLocatorTopPart = devicePanelRect.rect.height / 2f * inGameTicketLocatorTopFromCenter;
                        // The locator is set in this canvas's local space and then returned to the
                        // parent. SetParent keeps world position by default, so it stays where it
                        // was placed.
                        inGameUITicketLocator.transform.SetParent(this.transform);
                        inGameUITicketLocator.transform.localPosition = new Vector3(inGameTicketLocatorLeftPart, inGameTicketLocatorTopPart, inGameUITicketLocator.transform.localPosition.z);
                        inGameUITicketLocator.transform.SetParent(this.transform.parent);
                    }
                    if (_levelSparkleTop != null)
                    {
                        float extraInX = (devicePanelRect.rect.width - _referenceCanvas.x) / 2f;
                        // Mirrors the left-side rule: the width terms again cancel to 168.75, so x
                        // is about 168.75 × 0.6258 ≈ 105.6.
                        float levelSparklePosRightPart = (devicePanelRect.rect.width / 2f - extraInX) * levelSparklePosRightFromCenter;
                        float levelSparklePosTopPart = devicePanelRect.rect.height / 2f * levelSparklePosTopFromCenter;
                        _levelSparkleTop.transform.localPosition = new Vector3(levelSparklePosRightPart, levelSparklePosTopPart, _levelSparkleTop.transform.localPosition.z);               
                    }
                    // Copies the ticket particle's position, so it must run after that particle
                    // has been placed above.
                    if(stripPanelTicketLocator != null && _ticketParticleTop != null)
                    {
                        stripPanelTicketLocator.transform.SetParent(this.transform);
                        stripPanelTicketLocator.transform.localPosition = _ticketParticleTop.transform.localPosition;
                        stripPanelTicketLocator.transform.SetParent(this.transform.parent);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until OnEnable has found the device panel. With the panel present, x is
        /// 168.75 × 0.461 ≈ 77.8 and y is half the panel height × 0.8757. The glow is then handed
        /// back to the parent at that world position.
        /// </summary>
        public void SetBoosterPosition(GameObject boosterParticle)
        {
            if (_devicePanel != null)
            {
                RectTransform devicePanelRect = _devicePanel.GetComponent<RectTransform>();
                if (devicePanelRect != null && boosterParticle != null)
                {
                    _boostParticleObj = boosterParticle;
                    float extraInX = (devicePanelRect.rect.width - _referenceCanvas.x) / 2f;
                    float boostSparkPosRightPart = (devicePanelRect.rect.width / 2f - extraInX) * boostSparkPosRightFromCenter;
                    float boostSparkPosTopPart = devicePanelRect.rect.height / 2f * boostSparkPosTopFromCenter;
                    _boostParticleObj.transform.SetParent(this.transform);
                    _boostParticleObj.transform.localPosition = new Vector3(boostSparkPosRightPart, boostSparkPosTopPart, _boostParticleObj.transform.localPosition.z);
                    _boostParticleObj.transform.SetParent(this.transform.parent);
                }
            }
        }
    }
}
