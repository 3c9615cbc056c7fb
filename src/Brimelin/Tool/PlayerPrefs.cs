/*
 * Drop-in replacement for Unity's PlayerPrefs. With encryption off, every call goes straight to
 * Unity's store. With it on, each key and value is AES-encrypted and stored as a Base64 string.
 * Ints, floats and bools become invariant-culture text before encryption and are parsed back on
 * read. Because the mode is a static switch, entries written in one mode are not found in the
 * other, so EnableEncryption must be set before any read or write.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Brimelin.Tool
{
    /// <summary>
    /// UnityEngine.PlayerPrefs のラッパー
    /// 暗号化が有効な間は、キーと値を暗号化した文字列で保存する
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>暗号鍵の元になる文字列</summary>
        private const string PASSPHRASE = "Brimelin.Tool.PlayerPrefs";

        private static bool m_IsEncryption;

        public static void EnableEncryption(bool isEnabled)
        {
            m_IsEncryption = isEnabled;
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            // Bools are stored as the ints 1 or 0; any non-zero stored int reads as true.
            return GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            if (!m_IsEncryption) return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
            string value = GetDecrypted(key);
            // A stored value that is not an integer makes int.Parse throw.
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetInt(string key, int value)
        {
            if (m_IsEncryption) SetEncrypted(key, value.ToString(CultureInfo.InvariantCulture));
            else UnityEngine.PlayerPrefs.SetInt(key, value);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            if (!m_IsEncryption) return UnityEngine.PlayerPrefs.GetFloat(key, defaultValue);
            string value = GetDecrypted(key);
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            // The "R" round-trip format keeps enough digits for the float to read back as the same
            // value.
            if (m_IsEncryption) SetEncrypted(key, value.ToString("R", CultureInfo.InvariantCulture));
            else UnityEngine.PlayerPrefs.SetFloat(key, value);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            if (!m_IsEncryption) return UnityEngine.PlayerPrefs.GetString(key, defaultValue);
            // Only a missing key gives defaultValue.
            return GetDecrypted(key) ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            if (m_IsEncryption) SetEncrypted(key, value);
            else UnityEngine.PlayerPrefs.SetString(key, value);
        }

        public static void DeleteKey(string key)
        {
            // The name is encrypted the same way as on write, so only entries written in the
            // current mode are deleted.
            UnityEngine.PlayerPrefs.DeleteKey(m_IsEncryption ? Encrypt(key) : key);
        }

        /// <summary>
        /// 保存
        /// </summary>
        public static void Flush()
        {
            // Forces the store to disk now instead of waiting for Unity's write on quit.
            UnityEngine.PlayerPrefs.Save();
        }

        private static string GetDecrypted(string key)
        {
            string encryptedKey = Encrypt(key);
            // Checking HasKey first turns a missing entry into null, which each getter replaces
            // with its default.
            return UnityEngine.PlayerPrefs.HasKey(encryptedKey) ? Decrypt(UnityEngine.PlayerPrefs.GetString(encryptedKey)) : null;
        }

        private static void SetEncrypted(string key, string value)
        {
            // Both the key and the value are encrypted, so stored entry names never hold the plain
            // key.
            UnityEngine.PlayerPrefs.SetString(Encrypt(key), Encrypt(value));
        }

        // 同じキーは同じ暗号文になるよう、IVは固定
        private static string Encrypt(string plain)
        {
            using (Aes aes = CreateAes())
            {
                // The output is deterministic, since key and IV come only from the constant
                // passphrase, so Encrypt(key) on read matches the name stored on write.
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV));
            }
        }

        private static string Decrypt(string cipher)
        {
            using (Aes aes = CreateAes())
            {
                // Text that is not valid Base64, or was not made by Encrypt, throws here.
                return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(cipher), aes.IV));
            }
        }

        private static Aes CreateAes()
        {
            // SHA-256 gives 32 bytes, so the key is AES-256, and MD5 of that hash gives the 16
            // bytes CBC needs for its IV. A new Aes is built on every call and disposed by the
            // callers' using blocks.
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(PASSPHRASE));
            Aes aes = Aes.Create();
            aes.Key = hash;
            aes.IV = MD5.HashData(hash);
            return aes;
        }
    }
}
