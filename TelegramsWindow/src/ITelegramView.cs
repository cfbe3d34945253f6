/*
 * Describes a view of one telegram that can be serialized through the BosMon contract and
 * disposed. It offers a preview image, thirty-two numbered text fields, a grid cell style that can
 * be read and replaced, the underlying telegram, and a reset. The processed-telegram notifier
 * reaches the telegram behind a view through GetTelegram.
 */
using BosMon.Data.Serialization;
using BosMon.Data.Telegrams;
using System;
using System.Drawing;
using System.Windows.Forms;

internal interface ITelegramView : IBosMonSerializable, IDisposable
{
    Image GetPreviewImage();
    string GetTextField01();
    string GetTextField02();
    string GetTextField03();
    string GetTextField04();
    string GetTextField05();
    string GetTextField06();
    string GetTextField07();
    string GetTextField08();
    string GetTextField09();
    string GetTextField10();
    string GetTextField11();
    string GetTextField12();
    string GetTextField13();
    string GetTextField14();
    string GetTextField15();
    string GetTextField16();
    string GetTextField17();
    string GetTextField18();
    string GetTextField19();
    string GetTextField20();
    string GetTextField21();
    string GetTextField22();
    string GetTextField23();
    string GetTextField24();
    string GetTextField25();
    string GetTextField26();
    string GetTextField27();
    string GetTextField28();
    string GetTextField29();
    string GetTextField30();
    string GetTextField31();
    string GetTextField32();
    DataGridViewCellStyle GetCellStyle();
    void SetCellStyle(DataGridViewCellStyle style);
    ITelegram GetTelegram();
    void ResetView();
}
