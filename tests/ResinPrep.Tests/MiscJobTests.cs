using System;
using System.Collections.Generic;
using System.Linq;
using FCore.objects;
using Xunit;

[Collection(nameof(PrinterJobTests))]
public class MiscJobTests
{
    [Fact]
    public void OpenDocumentShowsTheSplashScreenWithTheProgramVersion()
    {
        string[] shown = null;
        string title = null;
        int ticks = PrinterJobTests.Modal(() => AppHost.FindCommand(nameof(OpenDocumentCommand)).RaiseChanged(), (tick, buttons, form) =>
        {
            title = form.Text;
            shown = PrinterJobTests.Controls(form).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)).ToArray();
            return true;
        });
        Assert.Equal(1, ticks);
        Assert.Equal(string.Format(EncodedStringTable.LookupString(-2032641207), ThemeConfig.GetTitleLabel()), title);
        Assert.Contains(string.Format(EncodedStringTable.LookupString(-2032641191), typeof(SplashScreen).Assembly.GetName().Version), shown);
    }
}
