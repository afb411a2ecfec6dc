// characters.cfg (CharacterCfg over Configuration): per character "hair.RGBA.head.RGBA.body.RGBA", the
// colours in hex, kept in the player's data folder.
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests.Rules
{
    public class CharacterConfigTests
    {
        /// <summary>
        /// Builds a Params from the six values in the same order they appear in the encoded string:
        /// hair id, hair colour, head id, skin colour, body id, costume colour.
        /// </summary>
        static CharacterCfg.Params Params(string hair, Color hairColor, string head, Color skin, string body, Color costume)
        {
            return new CharacterCfg.Params { mHairId = hair, mHairColor = hairColor, mHeadId = head, mSkinColor = skin, mBodyId = body, mCostumeColor = costume };
        }

        /// <summary>
        /// Each colour goes through hex bytes on save, so it returns as a multiple of 1/255. A
        /// tolerance of half a step is the widest gap rounding to the nearest byte can leave. For
        /// example, 0.137 times 255 is 34.935, which rounds to 35, and 35/255 is 0.13725, well
        /// within 0.00196.
        /// </summary>
        static void AssertClose(Color expected, Color actual)
        {
            float[] e = { expected.r, expected.g, expected.b, expected.a }, a = { actual.r, actual.g, actual.b, actual.a };
            for (int i = 0; i < 4; i++)
            {
                Assert.InRange(a[i], e[i] - 0.5f / 255f, e[i] + 0.5f / 255f);
            }
        }

        [Fact]
        public void Params_AreEncodedAsSixFields_WithHexColours()
        {
            CharacterCfg.Params p = Params("02", Color.red, "01", new Color(0f, 0f, 0f, 0f), "03_@6", new Color(0f, 0x12 / 255f, 1f, 1f));
            // Each colour is printed as one RGBA number in hex with no leading zeros. Clear black
            // packs to zero and prints as "0". The colour (0x00, 0x12, 0xFF, 0xFF) packs to
            // 0x0012FFFF and prints as "12FFFF". Ids keep their markers, such as "_@6".
            Assert.Equal("02.FF0000FF.01.0.03_@6.12FFFF", p.Encode());

            CharacterCfg.Params back = new CharacterCfg.Params();
            back.Decode(p.Encode());
            Assert.Equal(("02", "01", "03_@6"), (back.mHairId, back.mHeadId, back.mBodyId));
            // Decoding and then re-encoding must reproduce the exact string, which proves that the
            // hex colours parse back without loss.
            Assert.Equal(p.Encode(), back.Encode());
        }

        [Fact]
        public void Params_SurviveSaveAndLoad_PerCharacter()
        {
            string data = RulePlay.NewDataDir();
            RulePlay.Menu(41, data);
            CharacterCfg.Params a01 = Params("02", new Color(0.137f, 0.110f, 0.086f, 1f), "01", new Color(0.9f, 0.7f, 0.6f, 1f), "04_#h_@6", Color.blue);
            CharacterCfg.Params a02 = Params("01", Color.white, "02", Color.black, "01", Color.green);
            CharacterCfg cfg = new CharacterCfg();
            cfg.Load();
            // Before any SetParams, a character that was never stored gives null rather than
            // default Params.
            Assert.Null(cfg.GetParams("A", "01"));
            cfg.SetParams("A", "01", a01);
            cfg.SetParams("A", "02", a02);
            cfg.Save();
            Assert.True(File.Exists(Path.Combine(data, "characters.cfg")));

            // A second instance has only the file to read from, so the values it finds must have
            // been written by Save.
            CharacterCfg read = new CharacterCfg();
            read.Load();
            CharacterCfg.Params got = read.GetParams("A", "01");
            Assert.Equal((a01.mHairId, a01.mHeadId, a01.mBodyId), (got.mHairId, got.mHeadId, got.mBodyId));
            AssertClose(a01.mHairColor, got.mHairColor);
            AssertClose(a01.mSkinColor, got.mSkinColor);
            AssertClose(a01.mCostumeColor, got.mCostumeColor);
            // White, black and green have exact byte values, so the whole string can match. The
            // fractional colours of a01 are checked above with a tolerance instead.
            Assert.Equal(a02.Encode(), read.GetParams("A", "02").Encode());
            Assert.Null(read.GetParams("A", "03"));
        }
    }
}
