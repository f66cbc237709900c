// TEMPORARY declarations so the build reaches method bodies; each class moves to its own file.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PzlPaint
{
    public class RegForm : Form { public static string RegistKey; public static bool IsRegisted() { return false; } }
}
