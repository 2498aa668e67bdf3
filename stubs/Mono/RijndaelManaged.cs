// Stand-in for the Mono runtime's RijndaelManaged (System.Security.Cryptography), which Unity's scripting runtime has: Rijndael with 128/192/256-bit blocks and keys (.NET's accepts 128-bit blocks only), CBC mode, PKCS7 padding.
using System.IO;

namespace System.Security.Cryptography
{
    public sealed class RijndaelManaged : IDisposable
    {
        private int blockSize = 128;

        public CipherMode Mode { get; set; } = CipherMode.CBC;

        public int BlockSize
        {
            get => blockSize;
            set => blockSize = value == 128 || value == 192 || value == 256 ? value : throw new CryptographicException("Specified block size is not valid for this algorithm.");
        }

        /// <summary>
        /// Only the overloads taking a key and IV exist, and padding is always PKCS7. Unlike Mono's
        /// RijndaelManaged, there are no Key, IV or Padding properties and no key generation.
        /// </summary>
        public ICryptoTransform CreateEncryptor(byte[] key, byte[] iv) => Create(key, iv, true);

        public ICryptoTransform CreateDecryptor(byte[] key, byte[] iv) => Create(key, iv, false);

        /// <summary>
        /// This does nothing in the stub. The library's Dispose clears its stored key and IV, but
        /// this class keeps neither; each transform it creates owns its own buffers.
        /// </summary>
        public void Dispose() { }

        private ICryptoTransform Create(byte[] key, byte[] iv, bool encrypt)
        {
            // The Mode setter accepts any value, and a mode other than CBC throws only here, when
            // a transform is created. Mono's RijndaelManaged also supports ECB.
            if (Mode != CipherMode.CBC) throw new CryptographicException("Only CBC mode is supported.");
            if (key.Length != 16 && key.Length != 24 && key.Length != 32) throw new CryptographicException("Specified key is not a valid size for this algorithm.");
            if (iv.Length != blockSize / 8) throw new CryptographicException("Specified initialization vector (IV) does not match the block size for this algorithm.");
            return new RijndaelTransform(key, iv, encrypt);
        }
    }

    // Rijndael as specified by Daemen and Rijmen (FIPS-197 is its Nb = 4 case), in CBC mode with PKCS7 padding.
    internal sealed class RijndaelTransform : ICryptoTransform
    {
        private static readonly byte[] Sbox = new byte[256], InvSbox = new byte[256];
        private static readonly byte[] MixCoef = { 2, 3, 1, 1 }, InvMixCoef = { 14, 11, 13, 9 };

        private readonly int nb, nr, size;
        private readonly byte[] roundKeys, prev, state;
        private readonly int[] shifts;
        private readonly bool encrypt;
        // Decrypted bytes wait here until TransformFinalBlock: the game decrypts with a single CryptoStream.Read,
        // which Mono fills completely but .NET returns as soon as any output is ready.
        private readonly MemoryStream pending = new MemoryStream();

        static RijndaelTransform()
        {
            // S-box from its definition: multiplicative inverse in GF(2^8) (0 maps to 0), then the affine map.
            for (int i = 0; i < 256; i++)
            {
                int inv = 0;
                for (int j = 1; i != 0 && j < 256; j++)
                    if (Mul((byte)i, (byte)j) == 1) { inv = j; break; }
                int s = inv ^ 0x63;
                for (int k = 1; k <= 4; k++) s ^= ((inv << k) | (inv >> (8 - k))) & 0xff;
                Sbox[i] = (byte)s;
                InvSbox[s] = (byte)i;
            }
        }

        public RijndaelTransform(byte[] key, byte[] iv, bool encrypt)
        {
            this.encrypt = encrypt;
            nb = iv.Length / 4;
            int nk = key.Length / 4;
            nr = Math.Max(nb, nk) + 6;
            size = 4 * nb;
            shifts = nb == 8 ? new[] { 0, 1, 3, 4 } : new[] { 0, 1, 2, 3 };
            prev = (byte[])iv.Clone();
            state = new byte[size];

            // Key expansion into Nb * (Nr + 1) words.
            int words = nb * (nr + 1);
            roundKeys = new byte[4 * words];
            Array.Copy(key, roundKeys, key.Length);
            byte rcon = 1;
            var t = new byte[4];
            for (int i = nk; i < words; i++)
            {
                Array.Copy(roundKeys, 4 * (i - 1), t, 0, 4);
                if (i % nk == 0)
                {
                    byte t0 = t[0];
                    t[0] = (byte)(Sbox[t[1]] ^ rcon); t[1] = Sbox[t[2]]; t[2] = Sbox[t[3]]; t[3] = Sbox[t0];
                    rcon = Mul(rcon, 2);
                }
                else if (nk > 6 && i % nk == 4)
                {
                    for (int k = 0; k < 4; k++) t[k] = Sbox[t[k]];
                }
                for (int k = 0; k < 4; k++) roundKeys[4 * i + k] = (byte)(roundKeys[4 * (i - nk) + k] ^ t[k]);
            }
        }

        public int InputBlockSize => size;
        public int OutputBlockSize => size;
        public bool CanTransformMultipleBlocks => true;
        public bool CanReuseTransform => false;

        public int TransformBlock(byte[] input, int offset, int count, byte[] output, int outputOffset)
        {
            if (!encrypt)
            {
                var plain = new byte[count];
                Crypt(input, offset, count, plain, 0);
                pending.Write(plain, 0, count);
                return 0;
            }
            Crypt(input, offset, count, output, outputOffset);
            return count;
        }

        public byte[] TransformFinalBlock(byte[] input, int offset, int count)
        {
            if (encrypt)
            {
                int pad = size - count % size;
                var data = new byte[count + pad];
                Array.Copy(input, offset, data, 0, count);
                for (int i = count; i < data.Length; i++) data[i] = (byte)pad;
                Crypt(data, 0, data.Length, data, 0);
                return data;
            }
            if (count % size != 0) throw new CryptographicException("Length of the data to decrypt is invalid.");
            TransformBlock(input, offset, count, null, 0);
            byte[] all = pending.ToArray();
            int n = all.Length == 0 ? 0 : all[all.Length - 1];
            if (n < 1 || n > size) throw new CryptographicException("Padding is invalid and cannot be removed.");
            for (int i = all.Length - n; i < all.Length; i++)
                if (all[i] != n) throw new CryptographicException("Padding is invalid and cannot be removed.");
            Array.Resize(ref all, all.Length - n);
            return all;
        }

        public void Dispose() => pending.Dispose();

        // CBC over whole blocks; input and output may be the same array.
        private void Crypt(byte[] input, int offset, int count, byte[] output, int outputOffset)
        {
            for (int b = 0; b < count; b += size)
            {
                if (encrypt)
                {
                    for (int k = 0; k < size; k++) state[k] = (byte)(input[offset + b + k] ^ prev[k]);
                    EncryptBlock();
                    Array.Copy(state, prev, size);
                    Array.Copy(state, 0, output, outputOffset + b, size);
                }
                else
                {
                    Array.Copy(input, offset + b, state, 0, size);
                    DecryptBlock();
                    for (int k = 0; k < size; k++)
                    {
                        byte c = input[offset + b + k];
                        output[outputOffset + b + k] = (byte)(state[k] ^ prev[k]);
                        prev[k] = c;
                    }
                }
            }
        }

        private void EncryptBlock()
        {
            AddRoundKey(0);
            for (int round = 1; round <= nr; round++)
            {
                for (int k = 0; k < size; k++) state[k] = Sbox[state[k]];
                ShiftRows(false);
                if (round < nr) MixColumns(MixCoef);
                AddRoundKey(round);
            }
        }

        private void DecryptBlock()
        {
            AddRoundKey(nr);
            for (int round = nr - 1; round >= 0; round--)
            {
                ShiftRows(true);
                for (int k = 0; k < size; k++) state[k] = InvSbox[state[k]];
                AddRoundKey(round);
                if (round > 0) MixColumns(InvMixCoef);
            }
        }

        private void AddRoundKey(int round)
        {
            for (int k = 0; k < size; k++) state[k] ^= roundKeys[round * size + k];
        }

        // State byte (row r, column c) is state[r + 4c]; row r rotates left by shifts[r] columns.
        private void ShiftRows(bool inverse)
        {
            var old = (byte[])state.Clone();
            for (int r = 1; r < 4; r++)
                for (int c = 0; c < nb; c++)
                {
                    int moved = r + 4 * ((c + shifts[r]) % nb);
                    if (inverse) state[moved] = old[r + 4 * c];
                    else state[r + 4 * c] = old[moved];
                }
        }

        private void MixColumns(byte[] coef)
        {
            var a = new byte[4];
            for (int c = 0; c < nb; c++)
            {
                Array.Copy(state, 4 * c, a, 0, 4);
                for (int i = 0; i < 4; i++)
                    state[4 * c + i] = (byte)(Mul(a[i], coef[0]) ^ Mul(a[(i + 1) % 4], coef[1]) ^ Mul(a[(i + 2) % 4], coef[2]) ^ Mul(a[(i + 3) % 4], coef[3]));
            }
        }

        // Multiplication in GF(2^8) modulo x^8 + x^4 + x^3 + x + 1.
        private static byte Mul(byte a, byte b)
        {
            int p = 0, x = a;
            for (; b != 0; b >>= 1)
            {
                if ((b & 1) != 0) p ^= x;
                x = (x << 1) ^ ((x & 0x80) != 0 ? 0x11b : 0);
            }
            return (byte)p;
        }
    }
}
