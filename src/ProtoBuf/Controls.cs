/*
 * Backs the on-screen game buttons. It turns named pointer callbacks into public pressed flags,
 * shows one weapon button and one item image at a time, and mirrors the self player's counts and
 * lock state. While enabled it listens to GameController.EventStartAndEnd: a start hooks the self
 * player's item, weapon and enable-set events, and an end unhooks them and deactivates the object.
 * Deactivating also drops the start/end subscription through OnDisable. switchToWeapon and
 * switchToEquip read SelfPlayer, so they rely on a start having been handled.
 */
namespace ProtoBuf
{
    using UnityEngine;
    using UnityEngine.UI;
    using Systems;
    using Systems.GameData;

    public class Controls : MonoBehaviour
    {
        //缩放比例
        private float _buttonDefaultScale = 0;
        //界面缩放
        private float _uiDefaultScale;
        //方向键精灵
        public Sprite[] _leftSprites;
        //方向键精灵
        public Sprite[] _rightSprites;
        //方向键按键图片
        public Image _leftButton;
        //方向键按键图片
        public Image _rightButton;
        //跳跃按键
        public Button _upButton;
        //武器按键
        public Button weaponButton;
        public Button grenadeButton;
        public Button shotgunsButton;
        public Button ManeuverDartButton;
        public Button LaserGunButton;
        public Button UltrasonicGunButton;
        public Button FlameGunButton;
        public Button AirGunButton;
        public Button BombChickenButton;
        public Button ResidentEvilButton;
        //武器数量
        public Text weaponNum;
        //诱饵
        public Button _itemButton;
        //投掷物
        public Image[] _itemImage;
        //投掷物数量
        public Text _itemNum;

        /// <summary>
        /// _itemLock and _weaponLoack are shown while the matching control is disabled;
        /// OnPlayerEnableSet toggles them.
        /// </summary>
        public Image _itemLock;
        public Image _weaponLoack;
        public Image ProcessImage;

        /// <summary>
        /// Set on game start from ActorManager. Every handler and switch method below dereferences
        /// it.
        /// </summary>
        private Player SelfPlayer;

        [SerializeField, FMODUnity.EventRef]
        private string weaponPickupSound;
        [SerializeField, FMODUnity.EventRef]
        private string itemPickupSound;  

        /// <summary>
        /// Pressed flags exposed for polling. Movement flags come from Down/Up on desktop and from
        /// Enter/Exit on mobile; the other flags come from Down/Up on every platform.
        /// </summary>
        public bool _isLeftMoveButtonPressed {get; set;}
        public bool _isRightMoveButtonPressed { get; set; }
        public bool _isJumpButtonPressed { get; set; }
        public bool _isTrapButtonPressed { get; set; }
        public bool _isBaitButtonPressed { get; set; }
        public bool _isWeaponButtonPressed { get; set; }
        bool _isWeaponChangeButtonPrimaryPressed { get; set; }
        bool _isWeaponChangeButtonSecondaryPressed { get; set; }
        bool _isWeaponChangeButtonGenericPressed { get; set; }
        bool _isPauseButtonPressed { get; set; }
        bool _isZombieButtonPressed { get; set; }



        private void Start()
        {
            CanvasScaler sceneCanvasScaler = gameObject.GetComponent<CanvasScaler>();
            //可以跳跃/移动
            _isJumpButtonPressed = false;
            _isLeftMoveButtonPressed = false;
            _isRightMoveButtonPressed = false;

            // The item button stays hidden until switchToEquip shows it for a picked-up item.
            _itemButton.gameObject.SetActive(false);
        }

        protected void OnEnable()
        {
            GameController.EventStartAndEnd += OnGameStartAndEnd;
        }

        protected void OnDisable()
        {
            GameController.EventStartAndEnd -= OnGameStartAndEnd;
        }

        /// <summary>
        /// Runs after an item is used. Once ThrownNumber drops to 0 or below, the item button is
        /// hidden through the GameLayer's controls reference; the count text is refreshed either
        /// way.
        /// </summary>
        void onItemUser(ItemIds id)
        {
            //获取道具数量数据

            if (SelfPlayer.equipControl.ThrownNumber <= 0)
            {
                //当前选中的装备数量为0 设为隐藏
                SceneSingletonRequireExisting<GameLayer>.Instance._controls._itemButton.gameObject.SetActive(false);
            }
            _itemNum.text = SelfPlayer.equipControl.ThrownNumber.ToString();
        }

        void onItemChange(ItemIds id)
        {
            switchToEquip(id);
            SoundManager<GameSoundManager>.Instance.PlaySoundOnce(itemPickupSound);
        }

        /// <summary>
        /// The bullet counter is shown only for a nonzero id, but its text is always refreshed from
        /// weaponControl.
        /// </summary>
        void onWeaponFired(int id)
        {
            //获取武器数量数据
            weaponNum.text = SelfPlayer.weaponControl.bulletNumber.ToString();
            weaponNum.transform.parent.gameObject.SetActive(id != 0);
        }

        void onWeaponChange(EquipmentIds id)
        {
            switchToWeapon(id);
            SoundManager<GameSoundManager>.Instance.PlaySoundOnce(weaponPickupSound);
        }


        /// <summary>
        /// On end, SelfPlayer is fetched again and the handlers are removed from that player.
        /// Deactivating the object then runs OnDisable, so the next start event is not received
        /// until something re-enables the object.
        /// </summary>
        void OnGameStartAndEnd(bool isStart)
        {
            if (isStart)
            {
                SelfPlayer = SceneSingletonRequireExisting<ActorManager>.Instance.SelfPlayer();
                SelfPlayer.equipControl.onItemUse += onItemUser;
                SelfPlayer.equipControl.onItemChange += onItemChange;

                SelfPlayer.weaponControl._onWeaponChange += onWeaponChange;
                SelfPlayer.weaponControl._weaponFire += onWeaponFired;
                SelfPlayer.Control._onEnableSet += OnPlayerEnableSet;
            }
            else
            {
                SelfPlayer = SceneSingletonRequireExisting<ActorManager>.Instance.SelfPlayer();
                SelfPlayer.equipControl.onItemUse -= onItemUser;
                SelfPlayer.equipControl.onItemChange -= onItemChange;

                SelfPlayer.weaponControl._onWeaponChange -= onWeaponChange;
                SelfPlayer.weaponControl._weaponFire -= onWeaponFired;

                SelfPlayer.Control._onEnableSet -= OnPlayerEnableSet;
                gameObject.SetActive(false);
            }
        }


        /// <summary>
        /// Also clears the weapon pressed flag, so switching weapons while the button is held
        /// releases it.
        /// </summary>
        public void hiddeAllWeapon()
        {

            weaponButton.gameObject.SetActive(false);
            grenadeButton.gameObject.SetActive(false);
            shotgunsButton.gameObject.SetActive(false);
            ManeuverDartButton.gameObject.SetActive(false);
            LaserGunButton.gameObject.SetActive(false);
            UltrasonicGunButton.gameObject.SetActive(false);
            FlameGunButton.gameObject.SetActive(false);
            AirGunButton.gameObject.SetActive(false);
            BombChickenButton.gameObject.SetActive(false);
            ResidentEvilButton.gameObject.SetActive(false);
            _isWeaponButtonPressed = false;
        }



        public void hiddeAllEquip()
        {
            foreach (Image equip in _itemImage)
            {
                equip.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides every weapon button and shows only the one for weaponId; an id that is not listed
        /// leaves all of them hidden. The bullet counter is refreshed and is hidden only for
        /// HarpoonGunV1, so, for example, the grenade gun shows its count.
        /// </summary>
        public void switchToWeapon(EquipmentIds weaponId)
        {
            hiddeAllWeapon();
            switch (weaponId)
            {
                case EquipmentIds.kEquipmentId_weaponGrenadeGun:
                    grenadeButton.gameObject.SetActive(true);
                    break;
                case EquipmentIds.kEquipmentId_weaponHarpoonGunV1:
                    weaponButton.gameObject.SetActive(true);
                    break;
                case EquipmentIds.kEquipmentId_weaponShotgunsGun:
                    shotgunsButton.gameObject.SetActive(true);
                    break;
                case EquipmentIds.kEquipmentId_ManeuverDart:
                    ManeuverDartButton.gameObject.SetActive(true);
                    break;
                case EquipmentIds.kEquipmentId_BombChicken:
                    BombChickenButton.gameObject.SetActive(true);
                    break;
                case EquipmentIds.kEquipmentId_LaserGun:
                    LaserGunButton.gameObject.SetActive(true);
                    break;
                case EquipmentIds.kEquipmentId_ultrasonicGun:
                    UltrasonicGunButton.gameObject.SetActive(true);
                    break;
                case EquipmentIds.kEquipmentId_FlameGun:
                    FlameGunButton.gameObject.SetActive(true);
                    break;
                case EquipmentIds.kEquipmentId_AirGun:
                    AirGunButton.gameObject.SetActive(true);
                    break;
                case EquipmentIds.kEquipmentId_ResidentEvil:
                    ResidentEvilButton.gameObject.SetActive(true);
                    break;
            }
            //获取武器数量
            weaponNum.text = SelfPlayer.weaponControl.bulletNumber.ToString();
            weaponNum.transform.parent.gameObject.SetActive(weaponId != EquipmentIds.kEquipmentId_weaponHarpoonGunV1);
        }

        /// <summary>
        /// Shows the item button and activates only the image whose index equals the item id cast
        /// to int. For example, id 2 shows _itemImage[2]; an id outside the array shows no image.
        /// </summary>
        public void switchToEquip(ItemIds weaponId)
        {
            _itemButton.gameObject.SetActive(true);
            for (int i = 0; i < _itemImage.Length; i++)
            {
                _itemImage[i].gameObject.SetActive(i == (int)weaponId);
            }
            _itemNum.text = SelfPlayer.equipControl.ThrownNumber.ToString();
        }

        /// <summary>
        /// Creates a new GameObject named Controls and returns the component added to it; its
        /// serialized references start unassigned.
        /// </summary>
        public static Controls createControls()
        {
            GameObject obj = new GameObject("Controls");
            Controls controls = obj.AddComponent<Controls>();
            return controls;
        }

        /// <summary>
        /// Jump, weapon and bait flags are set here on every platform. On mobile the method returns
        /// before the movement buttons, whose flags come from OnMouseEnter instead. Unmatched names
        /// are ignored.
        /// </summary>
        public void OnMouseDown(string name)
        {
            if (name == "upbtn")
            {
                _isJumpButtonPressed = true;
            }
            else if (name == "weaponbtn")
            {
                _isWeaponButtonPressed = true;
            }
            else if (name == "baitbtn")
            {
                _isBaitButtonPressed = true;
            }

            if (Application.isMobilePlatform)
            {
                return;
            }

            if (name == "leftbtn")
            {
                _isLeftMoveButtonPressed = true;
            }
            else if (name == "rightbtn")
            {
                _isRightMoveButtonPressed = true;
            }
        }

        /// <summary>
        /// Mirrors OnMouseDown: the same names clear the same flags, with the same mobile cutoff.
        /// </summary>
        public void OnMouseUp(string name)
        {
            if (name == "upbtn")
            {
                _isJumpButtonPressed = false;
            }
            else if (name == "weaponbtn")
            {
                _isWeaponButtonPressed = false;
            }
            else if (name == "baitbtn")
            {
                _isBaitButtonPressed = false;
            }
            if (Application.isMobilePlatform)
            {
                return;
            }

            if (name == "leftbtn")
            {
                _isLeftMoveButtonPressed = false;
            }
            else if (name == "rightbtn")
            {
                _isRightMoveButtonPressed = false;
            }
        }

        /// <summary>
        /// Mobile only. Entering a move button swaps in sprite index 1 and sets its flag, so
        /// movement follows the pointer entering the button rather than a press.
        /// </summary>
        public void OnMouseEnter(string name)
        {
            if (Application.isMobilePlatform)
            {
                if (name == "leftbtn")
                {
                    _leftButton.sprite = _leftSprites[1];
                    _isLeftMoveButtonPressed = true;
                }
                else if (name == "rightbtn")
                {
                    _rightButton.sprite = _rightSprites[1];
                    _isRightMoveButtonPressed = true;
                }
            }
        }

        /// <summary>
        /// Mobile only. Leaving a move button restores sprite index 0 and clears its flag.
        /// </summary>
        public void OnMouseExit(string name)
        {
            if (Application.isMobilePlatform)
            {
                if (name == "leftbtn")
                {
                    _leftButton.sprite = _leftSprites[0];
                    _isLeftMoveButtonPressed = false;
                }
                else if (name == "rightbtn")
                {
                    _rightButton.sprite = _rightSprites[0];
                    _isRightMoveButtonPressed = false;
                }
            }
        }

        /// <summary>
        /// state is a bit mask, and for each of Item and Weapon present in it the current value is
        /// read back from the player's Control. Disabling only turns off the Button components, so
        /// they stop reacting to clicks, and shows the lock overlay; the buttons stay visible.
        /// </summary>
        public void OnPlayerEnableSet(GameInput.GameButton state)
        {
            if ((state & GameInput.GameButton.Item) == GameInput.GameButton.Item)
            {
                bool enable = SelfPlayer.Control.isEnable(GameInput.GameButton.Item);
                _itemButton.enabled = enable;
                _itemLock.gameObject.SetActive(!enable);
            }

            if ((state & GameInput.GameButton.Weapon) == GameInput.GameButton.Weapon)
            {
                bool enable = SelfPlayer.Control.isEnable(GameInput.GameButton.Weapon);

                weaponButton.enabled = enable;
                grenadeButton.enabled = enable;
                shotgunsButton.enabled = enable;
                ManeuverDartButton.enabled = enable;
                LaserGunButton.enabled = enable;
                UltrasonicGunButton.enabled = enable;
                FlameGunButton.enabled = enable;
                AirGunButton.enabled = enable;
                BombChickenButton.enabled = enable;
                ResidentEvilButton.enabled = enable;

                _weaponLoack.gameObject.SetActive(!enable);
            }
        }
    }
}
