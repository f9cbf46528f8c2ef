#!/usr/bin/env bash
# Makes the blank print templates the terminal draws its prints on (CardIIRead.CheckResult/.PrintPictures,
# CardChkResult.printidchkpic), white and of the size the drawing needs, in the program folder $1;
# templates already there are kept. Used by the start script and the tests.
set -eu
cd "$1"
csharp -r:System.Drawing -e '
foreach (var t in new[] { "onechkresultmin.JPG 640 360", "chkresult.bmp 660 440", "card1back.jpg 640 560",
    "CARD1CHKNULL.JPG 640 680", "card2chknull_nmgjh.jpg 720 280", "card2chknull_gdjh.jpg 720 280", "cardnull.jpg 640 560" }) {
    var a = t.Split(new[] { (char)32 });
    if (System.IO.File.Exists(a[0])) continue;
    var b = new System.Drawing.Bitmap(int.Parse(a[1]), int.Parse(a[2]), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
    using (var g = System.Drawing.Graphics.FromImage(b)) g.Clear(System.Drawing.Color.White);
    b.Save(a[0], a[0].EndsWith("bmp") ? System.Drawing.Imaging.ImageFormat.Bmp : System.Drawing.Imaging.ImageFormat.Jpeg);
}'
