/*
 * Renders one HUD marker: an icon sprite or a romb image, a circle, an optional timer slider and
 * an optional arrow placed in the world. The panel is in romb mode whenever the icon sprite is
 * disabled, which SetRomb does and SetIcon undoes. Pointer presses briefly shrink the romb's
 * parent with DOTween.
 */
using DG.Tweening;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Markers
{
    public class UIMarkerPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Image _romb;
        [SerializeField] private Image _circleSprite;
        [SerializeField] private Image _sprite;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _arrowPrefab;
        [SerializeField] private Slider _slider;
        [SerializeField] private Text _timer;
        [SerializeField] private Image _fill;
        
        private GameObject _arrow;
        private readonly Color32 _inProcess = new Color32(215,126,0, 255);
        private readonly Color32 _processDone = new Color32(113,211,22, 255);

        private const float PRESS_SCALE = 0.85f;
        private const float PRESS_TIME = 0.05f;

        /// <summary>
        /// The romb image's rect height, in its local units.
        /// </summary>
        public float Size => _romb.rectTransform.rect.height;
        
        public void SetIcon(string icon)
        {
            UISupport.SetSprite(_sprite, icon);
            _sprite.enabled = true;
        }
        
        public void SetRomb(string icon)
        {
            if(_romb != null)
                UISupport.SetSprite(_romb, icon);
            _sprite.enabled = false;
        }

        /// <summary>
        /// True after SetRomb and until the next SetIcon.
        /// </summary>
        public bool IsRomb()
        {
            return _sprite.enabled == false;
        }
        
        public void SetColor(Color iconColor, Color circleColor)
        {
            _romb.color = iconColor;
            _circleSprite.color = circleColor;
        }

        public void Scale(float value)
        {
            transform.localScale = new Vector3(value, value, value);
        }

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        /// <summary>
        /// The arrow is parented to the scene's WaterMove object rather than to the panel, so it
        /// keeps a world position. Without a WaterMove no arrow exists, and ShowArrow does nothing.
        /// </summary>
        public void CreateArrow(Vector3 position, float size)
        {
            Other.WaterMove water = FindObjectOfType<Other.WaterMove>();
            if(water == null)
                return;
            _arrow = Instantiate(_arrowPrefab, water.transform, false);
            _arrow.transform.localScale = new Vector3(size, size, size);
            _arrow.transform.position = position;
        }

        public void ShowArrow(bool show)
        {
            if(_arrow != null)
                _arrow.SetActive(show);
        }

        public void SetTimer(string time, float normalTime)
        {
            _timer.text = time;
            _slider.value = normalTime;
            // Only an exact 1 counts as done. The caller caps progress at 1, so a finished timer
            // reaches that value.
            if (normalTime == 1)
                _fill.color = _processDone;
            else
                _fill.color = _inProcess;
        }

        /// <summary>
        /// The arrow lives outside the panel's hierarchy, so it has to be destroyed separately.
        /// </summary>
        public void Destroy()
        {
            if(gameObject != null)
                Destroy(gameObject);
            if(_arrow!=null)
                Destroy(_arrow);
        }

        private static readonly int Flash = Animator.StringToHash("Flash");

        /// <summary>
        /// Sets the Animator's Flash bool only while the panel is active in the hierarchy.
        /// </summary>
        public void DoFlash(bool cond)
        {
            if (!gameObject.activeInHierarchy)
                return;
            _animator.SetBool(Flash, cond);
        }

        /// <summary>
        /// Scales the romb's parent to 0.85 over 0.05 s on press, and OnPointerUp scales it back to
        /// 1.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            _romb.transform.parent.DOScale(PRESS_SCALE, PRESS_TIME);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _romb.transform.parent.DOScale(1, PRESS_TIME);
        }
    }
}
