/*
 * Types a key into RegForm and clicks its OK button as soon as it shows. The key must be kept in
 * the static RegistKey while IsRegisted stays false.
 */
using System.Windows.Forms;
using Xunit;

namespace PzlPaint.Tests
{
    public class RegistrationTests
    {
        [Fact]
        public void AKeyTypedAtStartIsKeptButTheProgramStaysUnregistered()
        {
            using (var reg = new RegForm())
            {
                Program.Field<TextBox>(reg, "txtKey").Text = "ABCD-1234";
                reg.Shown += delegate { ((Button)reg.AcceptButton).PerformClick(); };
                Assert.Equal(DialogResult.OK, reg.ShowDialog());
            }
            Assert.Equal("ABCD-1234", RegForm.RegistKey);
            Assert.False(RegForm.IsRegisted());
        }
    }
}
