/*
 * Drives LVFileManager through a document's life: save, close, reopen, export, close, and the
 * recent-file list kept in an XML file. Doc is the document type used; it sets an author value
 * when built. The test expects Export, given typeof(Doc), to produce what Doc.ExportFile writes.
 * The second test starts from a saved list that holds one path twice.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Xunit;

namespace RaltaLia.Tests.Core
{
    /// <summary>A document type as a program derives it from LVFile.</summary>
    [Serializable]
    internal class Doc : LVFile
    {
        public Doc()
        {
            members.Add(ParamId.Author, "me");
        }

        /// <summary>
        /// Serialization constructor; after Open the test checks that the reopened object is still
        /// a Doc.
        /// </summary>
        protected Doc(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        public static void ExportFile(Doc doc, string fileName)
        {
            // Writes only the document's name, so exporting the document saved as a.doc gives "a".
            File.WriteAllText(fileName, doc.Name);
        }
    }

    public class FileTests
    {
        [Fact]
        public void DocumentSavedOpenedListedExportedAndClosed()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string a = Path.Combine(dir, "a.doc"), b = Path.Combine(dir, "b.doc"), mru = Path.Combine(dir, "mru.xml");

            LVFileManager manager = new LVFileManager(4, mru);
            Doc doc = new Doc();
            Assert.Equal("me", doc[(int)LVFile.ParamId.Author]);
            manager.SaveAs(manager.New(doc), a);
            manager.SaveAs(manager.New(new Doc()), b);
            manager.CloseAll();
            // After CloseAll nothing is open, so both documents are read back from disk below.
            Assert.True(manager.Empty);

            int idA = manager.Open(a);
            int idB = manager.Open(b);
            Assert.IsType<Doc>(manager.CurrentFile);
            // The last document opened becomes current, and its name is the file name without
            // extension: "b" from b.doc.
            Assert.Equal("b", manager.CurrentFile.Name);
            // A reopened document answers its indexer as a new one does, with the values it was built with.
            Assert.Equal("", manager.CurrentFile[(int)LVFile.ParamId.Name]);
            // The recent list puts the latest path first: opening a, then b, gives {b, a}.
            Assert.Equal(new[] { b, a }, manager.MRUFiles);
            manager.Export(idA, Path.Combine(dir, "a.txt"), typeof(Doc));
            Assert.Equal("a", File.ReadAllText(Path.Combine(dir, "a.txt")));
            manager.Close(idB);
            // Closing the current document makes the one still open current.
            Assert.Equal(idA, manager.CurrentID);

            manager.SaveMRUList();
            LVFileManager next = new LVFileManager(4, mru);
            next.LoadMRUList();
            // A fresh manager loading the saved list sees the same order.
            Assert.Equal(new[] { b, a }, next.MRUFiles);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void RecentFileListDropsEveryCopyOfAReopenedFile()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string a = Path.Combine(dir, "a.doc"), mru = Path.Combine(dir, "mru.xml");
            File.WriteAllText(a, "");
            RecentFileSettings saved = new RecentFileSettings(4);
            saved[0].Value = a;
            saved[1].Value = a;
            // The saved list holds the same path in two slots.
            saved.Save(new LVXmlSettingsPersistor(mru));

            LVFileManager manager = new LVFileManager(4, mru);
            manager.LoadMRUList();
            // Loading keeps both copies, so the count is 2.
            Assert.Equal(2, manager.NumberOfRecentFiles);
            manager.AddFileToMRUList(a);
            // Adding the path again leaves it only once.
            Assert.Equal(new[] { a }, manager.MRUFiles);
            Directory.Delete(dir, true);
        }
    }
}
