/*
 * Holds a button record, with public id, name, file and icon bitmap fields all set together by the
 * constructor.
 */
using System;
using System.Drawing;

namespace HBSetup
{
    class HwButton
    {
        public string id;
        public string name;
        public string file;
        public Bitmap ico;

        public HwButton(String id, string name, string file, Bitmap ico)
        {
            this.id = id;
            this.name = name;
            this.file = file;
            this.ico = ico;
        }
    }
}
