using System;
using System.Collections;
using System.Globalization;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Util;
using Zallavio.SearchEngine.DataAccess;
using Zallavio.SearchEngine.Utils;
using LuceneDocument = Lucene.Net.Documents.Document;

namespace Zallavio.SearchEngine.Index
{
    /// <summary>
    /// The fields of a document in the Lucene index, and the translation between a <see cref="DocumentRecord"/>
    /// and a Lucene document. Categories are kept by ID, so that renaming a category needs no rewrite.
    /// </summary>
    internal static class IndexFields
    {
        public const string Url = "url";
        public const string Title = "title";
        public const string Description = "description";
        public const string Text = "text";
        public const string CustomData = "customdata";
        public const string LastDateIndexed = "lastindexed";
        public const string LastModified = "lastmodified";
        public const string Size = "size";
        public const string SourceID = "sourceid";
        public const string DontIndex = "dontindex";
        public const string Location = "location";
        public const string Content = "content";
        public const string SecurityGroup = "group";

        /// <summary>The value of <see cref="DontIndex"/> for a document that searches must not find.</summary>
        public const string Yes = "1";

        public static LuceneDocument ToLucene(DocumentRecord record)
        {
            LuceneDocument document = new LuceneDocument();
            string url = record.Uri.AbsoluteUri;
            document.Add(new StringField(Url, url, Field.Store.YES));
            document.Add(new SortedDocValuesField(Url, new BytesRef(url)));
            document.Add(new TextField(Title, record.Title ?? "", Field.Store.YES));
            document.Add(new TextField(Description, record.Description ?? "", Field.Store.YES));
            document.Add(new TextField(Text, record.Text ?? "", Field.Store.YES));
            document.Add(new StoredField(CustomData, record.CustomData ?? ""));
            document.Add(new StoredField(LastDateIndexed, record.LastDateIndexed.Ticks));
            document.Add(new StoredField(LastModified, record.LastModified.Ticks));
            document.Add(new StoredField(Size, record.Size));
            document.Add(new StringField(SourceID, record.SourceID.ToString(CultureInfo.InvariantCulture), Field.Store.YES));
            document.Add(new StringField(DontIndex, record.DontIndex ? Yes : "0", Field.Store.YES));
            document.Add(new StringField(Location, Id(record.LocationCategory.ID), Field.Store.YES));
            foreach (ContentCategoryRecord content in record.ContentCategories)
                document.Add(new StringField(Content, Id(content.ID), Field.Store.YES));
            foreach (SecurityGroupRecord group in record.SecurityGroups)
                document.Add(new StringField(SecurityGroup, Id(group.ID), Field.Store.YES));
            return document;
        }

        /// <summary>
        /// The record of a stored document; a category ID that is no longer in its table reads as the table's default.
        /// </summary>
        public static DocumentRecord FromLucene(LuceneDocument document, XmlLocationTable locations, XmlContentTable contents, XmlSecurityGroupTable securityGroups)
        {
            DocumentRecord record = new DocumentRecord(new Uri(document.Get(Url)));
            record.Title = document.Get(Title) ?? "";
            record.Description = document.Get(Description) ?? "";
            record.Text = document.Get(Text) ?? "";
            record.CustomData = document.Get(CustomData) ?? "";
            record.LastDateIndexed = new DateTime(Int64(document, LastDateIndexed));
            record.LastModified = new DateTime(Int64(document, LastModified));
            record.Size = Int64(document, Size);
            record.SourceID = int.Parse(document.Get(SourceID) ?? "0", CultureInfo.InvariantCulture);
            record.DontIndex = document.Get(DontIndex) == Yes;
            record.LocationCategory = locations.GetRecordOrDefault(ParseId(document.Get(Location)));
            foreach (string id in document.GetValues(Content))
            {
                ContentCategoryRecord content = contents.GetRecord(ParseId(id));
                if (content != null && !record.ContentCategories.Contains(content))
                    record.ContentCategories.Add(content);
            }
            foreach (string id in document.GetValues(SecurityGroup))
            {
                SecurityGroupRecord group = securityGroups.GetRecord(ParseId(id));
                if (group != null)
                    record.SecurityGroups.Add(group);
            }
            Normalize(record, locations, contents, securityGroups);
            return record;
        }

        /// <summary>
        /// Gives a record with no location, content category or security group the default one, and takes the
        /// default out of the contents and groups of a record that has others.
        /// </summary>
        public static void Normalize(DocumentRecord record, XmlLocationTable locations, XmlContentTable contents, XmlSecurityGroupTable securityGroups)
        {
            if (record.LocationCategory == null || record.LocationCategory.ID < 0)
                record.LocationCategory = locations.GetRecord(CategoryRecord.DefaultID);

            ArrayList named = new ArrayList();
            foreach (ContentCategoryRecord content in record.ContentCategories)
                if (content != null && content.ID >= 0 && content.ID != CategoryRecord.DefaultID && !named.Contains(content))
                    named.Add(content);
            if (named.Count == 0)
                named.Add(contents.GetRecord(CategoryRecord.DefaultID));
            record.ContentCategories = named;

            SecurityGroupRecordList groups = new SecurityGroupRecordList();
            foreach (SecurityGroupRecord group in record.SecurityGroups)
                if (group.ID != CategoryRecord.DefaultID)
                    groups.Add(group);
            if (groups.Count == 0)
                groups.Add(securityGroups.GetRecord(CategoryRecord.DefaultID));
            record.SecurityGroups = groups;
        }

        public static string Id(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }

        private static int ParseId(string id)
        {
            int value;
            return int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : CategoryRecord.DefaultID;
        }

        private static long Int64(LuceneDocument document, string name)
        {
            IIndexableField field = document.GetField(name);
            return field == null || field.GetInt64Value() == null ? 0 : field.GetInt64Value().Value;
        }
    }
}
