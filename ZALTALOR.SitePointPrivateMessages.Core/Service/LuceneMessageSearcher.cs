/*
 * Gives full-text search over private messages with Lucene.Net. IndexMessages rebuilds the index
 * from a batch and keeps those message objects, and SearchMessages parses a query over title and
 * body, and optionally sender and recipients, then maps each hit back to a kept message by its
 * stored fingerprint. One IndexSearcher is opened lazily and reused, and reindexing closes it so
 * the next search sees the new index. SearchMessages needs a prior IndexMessages call, since only
 * that call sets the message list used to resolve hits.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Collections.Generic;
using Lucene.Net.Analysis;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Store;
using Lucene.Net.Util;
using ZALTALOR.SitePointPrivateMessages.Core.Model.Messages;

namespace ZALTALOR.SitePointPrivateMessages.Core.Service
{
    public class LuceneMessageSearcher : IMessageSearcher
    {
        private readonly Directory luceneStore;
        private readonly Analyzer analyzer;
        private IList<PrivateMessage> messageStore;
        private IndexSearcher searcher;

        public LuceneMessageSearcher(Directory luceneStore, Analyzer analyzer)
        {
            if (luceneStore == null) throw new ArgumentNullException("luceneStore");
            if (analyzer == null) throw new ArgumentNullException("analyzer");
            this.luceneStore = luceneStore;
            this.analyzer = analyzer;
        }

        /// <summary>
        /// OpenMode.CREATE creates a new index, discarding the previous one. messageStore is
        /// replaced, so search results map only to this batch.
        /// </summary>
        public void IndexMessages(IEnumerable<PrivateMessage> messages)
        {
            var writer = new IndexWriter(luceneStore, new IndexWriterConfig(LuceneVersion.LUCENE_48, analyzer) { OpenMode = OpenMode.CREATE });
            this.messageStore = new List<PrivateMessage>();
            try
            {
                foreach (var message in messages)
                {
                    var document = createDocumentFrom(message);
                    writer.AddDocument(document);
                    messageStore.Add(message);
                }
            }
            finally
            {
                // Disposing the writer commits the added documents. The finally block releases the
                // directory's write lock even if building a document throws.
                writer.Dispose();
            }

            // A searcher opened before this run reads the old index: close it, the next search opens
            // a new one.
            if (searcher != null)
            {
                searcher.IndexReader.Dispose();
                searcher = null;
            }

        }

        private Document createDocumentFrom(PrivateMessage pm)
        {
            var doc = new Document();
            var fromUserName = pm.FromUser != null && pm.FromUser.Name != null ? pm.FromUser.Name : string.Empty;

            // The fingerprint is stored but not indexed: it is never searched, only read back from
            // a hit to find its message.
            doc.Add(new Field("FingerPrint", pm.FingerPrint, Field.Store.YES, Field.Index.NO));
            doc.Add(new Field("Title", pm.Title ?? string.Empty, Field.Store.NO, Field.Index.ANALYZED));
            doc.Add(new Field("Body", pm.Body ?? string.Empty, Field.Store.NO, Field.Index.ANALYZED));
            // FromUser is indexed as one untokenized term, so it matches only when the analyzed
            // query term equals the whole name. ToUsers is tokenized, so single words of the
            // joined names match.
            doc.Add(new Field("FromUser", fromUserName, Field.Store.NO, Field.Index.NOT_ANALYZED));
            doc.Add(new Field("ToUsers", pm.ToUserNames, Field.Store.NO, Field.Index.ANALYZED));

            return doc;
        }

        #region IMessageSearcher Members

        public IEnumerable<PrivateMessage> SearchMessages(string searchFor)
        {
            return SearchMessages(searchFor, false);
        }

        public IEnumerable<PrivateMessage> SearchMessages(string searchFor, bool includeUsers)
        {
            // ONly search for messages here.
            var fields = new List<string> { "Title", "Body" };

            if (includeUsers)
            {
                fields.AddRange(new[] {"FromUser", "ToUsers"});
            }


            var parser = new MultiFieldQueryParser(LuceneVersion.LUCENE_48, fields.ToArray(), analyzer);
            
            // The searcher is opened once and reused until IndexMessages runs again.
            if (searcher == null)
            {
                searcher = new IndexSearcher(DirectoryReader.Open(luceneStore));
            }
            
            // int.MaxValue asks for every hit, ordered by score. A query that Parse cannot read
            // throws.
            var hits = searcher.Search(parser.Parse(searchFor), int.MaxValue);

            return convertFromHits(hits);
        }

        private IEnumerable<PrivateMessage> convertFromHits(TopDocs hits)
        {
            var list = new List<PrivateMessage>();

            for (int i = 0; i < hits.ScoreDocs.Length; i++)
            {
                // Hits whose fingerprint is not in messageStore are dropped. Identical messages
                // share a fingerprint, so each such hit resolves to the first of them.
                var result = messageStore.FirstOrDefault(x => x.FingerPrint == searcher.Doc(hits.ScoreDocs[i].Doc).Get("FingerPrint"));
                if (result != null)
                {
                    list.Add(result);
                }
            }

            return list;
        }

        #endregion
    }
}
