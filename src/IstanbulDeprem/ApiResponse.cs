/*
 * Serializable classes mirroring a JSON response: ListYigmTespitFormu wraps a DataRoot under the
 * key object, and its list holds Tutanak records, whose coded fields use DataPair, a dsc text with
 * an integer id.
 */
using System;
using System.Collections.Generic;

namespace IstanbulDeprem
{
    [Serializable]
    public class ListYigmTespitFormu
    {
        /// <summary>
        /// The @ prefix lets the C# keyword object serve as the field name, so it maps to a key
        /// named object.
        /// </summary>
        public DataRoot @object;
    }
    [Serializable]
    public class DataRoot
    {
        public List<Tutanak> list;
    }
    [Serializable]
    public class Tutanak
    {
        public int yapimYili;
        public DataPair kullanimAmaciGenel;
        public DataPair mulkiyetDurumu;
        public string className;
        public string tutanakNo;
        public string mahalle;
        public string fotograflarLink;
        public List<string> forograflar;
        public string afadDurum;
        public string memurAdi;
        public string uid;
        public string aciklama;
        public string tarih;
        public string recordInfo;
        public string onHasarDurumu;
        public DataPair binaKonumu;
        public long id;
        public string koordinat;
        public DateTimeOffset olusturmaSaati;
        public DataPair il;
        public bool afad;
        public long fotoCount;
        public string binaNo;
        public string tc;
        public DataPair ilceMahalle;
        public string sokak;
        public DataPair ilce;
        public string dsc;
    }
    [Serializable]
    public class DataPair
    {
        public string dsc;
        public int id;
    }
}
