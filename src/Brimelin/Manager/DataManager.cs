/*
 * Persists game progress and app-wide settings as key/value pairs through Tool.PlayerPrefs, using
 * the member names of two private enums as the storage keys. Each property maps to one key: its
 * getter reads through a typed call, and its setter writes and then calls Flush so the change is
 * saved immediately. Progress keys come from GameDataKeyEnum and are wiped together by
 * OnInitNewGameData. The SystemDataKeyEnum keys, such as ad removal, purchases and hint-key count,
 * are not touched by that reset. IsSecurityMode is write-only and switches the wrapper's
 * encryption.
 */
namespace Brimelin.Manager
{
    public class DataManager
    {
        /// <summary>
        /// Keys for progress data, where each member's ToString() name is the stored key. Renaming
        /// a member therefore leaves existing saves under the old name, where the property can no
        /// longer read them. OnInitNewGameData iterates every member, so a progress key added here
        /// is reset automatically.
        /// </summary>
        private enum GameDataKeyEnum
        {
            CURRENT_FIELD_KEY,
            CURRENT_DEAD_COUNT,
            PROLOGUE_ENDED,
            ENDING_ENDED,
            FIELD4_BREAKED_FLOOR,
            FIELD5_5_HAND_BLOCK_UPED,
            FIELD5_5_HAND_BLOCK_UPED_FLAG,
            FIELD7_PUZZLE_FIXED,
            FIELD8_HAND_LEVER_STATUS,
            FIELD8_OFUDA_STATUS,
            FIELD8_OFUDA_BURNINGED,
            FIELD9_ENEMY_EMARGENCED,
            FIELD7_DOOR_RIGHT_OPENED,
            ENEMY_KILLED,
            HINT_KEY_FLAG,
            HOW_TO_WALK,
            HOW_TO_JUMP,
        }

        /// <summary>
        /// Keys for data that survives a new game, because OnInitNewGameData never touches them. A
        /// key that should reset on a new game belongs in GameDataKeyEnum instead.
        /// </summary>
        private enum SystemDataKeyEnum
        {
            DISABLE_ADS,
            CURRENT_HINT_KEY_COUNT,
            FUNDRAISING_BOUGHT,
            GETTED_HINT_KEY_BY_TWEET,
            CREATED_SHARE_IMAGE
        }

        public static void OnInitNewGameData()
        {
            // Enum.GetValues yields every GameDataKeyEnum member, so all progress keys are deleted
            // and the single Flush afterwards saves the whole reset. Later reads fall back to
            // their defaults; for example, CurrentFieldKey then returns "1".
            foreach (GameDataKeyEnum tKey in System.Enum.GetValues(typeof(GameDataKeyEnum)))
            {
                Tool.PlayerPrefs.DeleteKey(tKey.ToString());
            }
            Tool.PlayerPrefs.Flush();
        }

        /// <summary>
        /// Setter only: it forwards the flag to Tool.PlayerPrefs.EnableEncryption, and the current
        /// mode cannot be read back here.
        /// </summary>
        public static bool IsSecurityMode
        {
            set
            {
                Tool.PlayerPrefs.EnableEncryption(value);
            }
        }

        public static bool IsDisableAds
        {
            get
            {
                // Defaults to false when the key has never been written, so ads stay enabled until
                // a purchase or restore sets the flag.
                return Tool.PlayerPrefs.GetBool(SystemDataKeyEnum.DISABLE_ADS.ToString(), false);
            }
            set
            {
                Tool.PlayerPrefs.SetBool(SystemDataKeyEnum.DISABLE_ADS.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsFundraisingBought
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(SystemDataKeyEnum.FUNDRAISING_BOUGHT.ToString(), false);
            }
            set
            {
                // Only true is ever written. Assigning false skips both the write and the Flush,
                // so once set, the flag stays true through this property, and OnInitNewGameData
                // does not clear it either.
                if (value)
                {
                    Tool.PlayerPrefs.SetBool(SystemDataKeyEnum.FUNDRAISING_BOUGHT.ToString(), value);
                    Tool.PlayerPrefs.Flush();
                }
            }
        }

        public static bool IsGettedKeyByTweet
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(SystemDataKeyEnum.GETTED_HINT_KEY_BY_TWEET.ToString(), false);
            }
            set
            {
                Tool.PlayerPrefs.SetBool(SystemDataKeyEnum.GETTED_HINT_KEY_BY_TWEET.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsShareImageCreated
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(SystemDataKeyEnum.CREATED_SHARE_IMAGE.ToString(), false);
            }
            set
            {
                Tool.PlayerPrefs.SetBool(SystemDataKeyEnum.CREATED_SHARE_IMAGE.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static int CurrentHintKeyCount
        {
            get
            {
                // Read with no explicit default, so a missing key yields whatever Tool.PlayerPrefs
                // returns in that case. IAPManager adds 3 through a get-then-set, for example 2
                // becomes 5, which writes and flushes once.
                return Tool.PlayerPrefs.GetInt(SystemDataKeyEnum.CURRENT_HINT_KEY_COUNT.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetInt(SystemDataKeyEnum.CURRENT_HINT_KEY_COUNT.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static string CurrentFieldKey
        {
            get
            {
                // Falls back to "1" when nothing is stored, which is also the value seen right
                // after OnInitNewGameData.
                return Tool.PlayerPrefs.GetString(GameDataKeyEnum.CURRENT_FIELD_KEY.ToString(), "1");
            }
            set
            {
                Tool.PlayerPrefs.SetString(GameDataKeyEnum.CURRENT_FIELD_KEY.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static int CurrentDeadCount
        {
            get
            {
                // This getter, and the later ones called without a second argument, depend on
                // Tool.PlayerPrefs' own result for an absent key.
                return Tool.PlayerPrefs.GetInt(GameDataKeyEnum.CURRENT_DEAD_COUNT.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetInt(GameDataKeyEnum.CURRENT_DEAD_COUNT.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsField1PrologueEnded
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.PROLOGUE_ENDED.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.PROLOGUE_ENDED.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsField1EndingEnded
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.ENDING_ENDED.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.ENDING_ENDED.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsField4BreakedFloor
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.FIELD4_BREAKED_FLOOR.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.FIELD4_BREAKED_FLOOR.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsField5_5HandUped
        {
            get
            {
                // FIELD5_5_HAND_BLOCK_UPED and FIELD5_5_HAND_BLOCK_UPED_FLAG are separate keys, so
                // setting this property leaves IsField5_5HandUpedFlag unchanged, and the reverse
                // holds too.
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.FIELD5_5_HAND_BLOCK_UPED.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.FIELD5_5_HAND_BLOCK_UPED.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsField5_5HandUpedFlag
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.FIELD5_5_HAND_BLOCK_UPED_FLAG.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.FIELD5_5_HAND_BLOCK_UPED_FLAG.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsFixedPuzzle
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.FIELD7_PUZZLE_FIXED.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.FIELD7_PUZZLE_FIXED.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static Enum.HandLeverStatusEnum CurrentHandLeverStatusType
        {
            get
            {
                // The stored int is cast straight to HandLeverStatusEnum without a range check, so
                // saved numbers must keep matching the enum's underlying values. A missing key is
                // cast the same way.
                return (Enum.HandLeverStatusEnum)Tool.PlayerPrefs.GetInt(GameDataKeyEnum.FIELD8_HAND_LEVER_STATUS.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetInt(GameDataKeyEnum.FIELD8_HAND_LEVER_STATUS.ToString(), (int)value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static Enum.OfudaStatusEnum CurrentOfudaStatusType
        {
            get
            {
                return (Enum.OfudaStatusEnum)Tool.PlayerPrefs.GetInt(GameDataKeyEnum.FIELD8_OFUDA_STATUS.ToString());
            }
            set
            {
                // Saved as the enum's underlying int, and read back by the same unchecked cast as
                // CurrentHandLeverStatusType.
                Tool.PlayerPrefs.SetInt(GameDataKeyEnum.FIELD8_OFUDA_STATUS.ToString(), (int)value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsOfudaBurninged
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.FIELD8_OFUDA_BURNINGED.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.FIELD8_OFUDA_BURNINGED.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsLastEnemyEmargenced
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.FIELD9_ENEMY_EMARGENCED.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.FIELD9_ENEMY_EMARGENCED.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsField7DoorROpened
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.FIELD7_DOOR_RIGHT_OPENED.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.FIELD7_DOOR_RIGHT_OPENED.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsEnemyKilled
        {
            get
            {
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.ENEMY_KILLED.ToString());
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.ENEMY_KILLED.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static string HintKey
        {
            get
            {
                return Tool.PlayerPrefs.GetString(GameDataKeyEnum.HINT_KEY_FLAG.ToString(), string.Empty);
            }
            set
            {
                Tool.PlayerPrefs.SetString(GameDataKeyEnum.HINT_KEY_FLAG.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsHowToWalkShowed
        {
            get
            {
                // HOW_TO_WALK and HOW_TO_JUMP are progress keys, so both this flag and
                // IsHowToWalkJumped return to false after OnInitNewGameData.
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.HOW_TO_WALK.ToString(), false);
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.HOW_TO_WALK.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }

        public static bool IsHowToWalkJumped
        {
            get
            {
                // Reads and writes HOW_TO_JUMP, a different key from the one behind
                // IsHowToWalkShowed.
                return Tool.PlayerPrefs.GetBool(GameDataKeyEnum.HOW_TO_JUMP.ToString(), false);
            }
            set
            {
                Tool.PlayerPrefs.SetBool(GameDataKeyEnum.HOW_TO_JUMP.ToString(), value);
                Tool.PlayerPrefs.Flush();
            }
        }
    }
}
