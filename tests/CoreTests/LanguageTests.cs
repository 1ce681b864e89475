using Xunit;

namespace CoreTests
{
    public class LanguageTests
    {
        [Fact]
        public void SwitchingTheLanguageChangesTheTexts()
        {
            Localize.SetCurrentLanguage(LocalizeType.en);
            var english = Localize.CurrentLanguage.Location;
            var englishOnly = Localize.CurrentLanguage.SelectAlarmType;

            Localize.SetCurrentLanguage(Localize.CurrentLanguageEnums("ru"));

            Assert.Equal(LocalizeType.ru, Localize.GetCurrent);
            Assert.NotEqual(english, Localize.CurrentLanguage.Location);
            Assert.Equal(RU.GetTranslate.Location, Localize.CurrentLanguage.Location);
            // A text that no table translates falls back to English.
            Assert.Equal(englishOnly, Localize.CurrentLanguage.SelectAlarmType);
        }
    }
}
