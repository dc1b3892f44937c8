/*
 * Writes XML comments of the form "source: <level> Key <key>" into nodes to record the storage
 * level and key a value came from. Each public method builds that message and hands it to
 * addSourceComment. That method either prepends a fresh comment as the node's first child after
 * deleting earlier source comments, or appends one as its last child. Comment nodes passed in are
 * left untouched.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using System;
using System.Xml;

namespace QUAREVIA.Metadata.System.Provisioning.WSContract.Utility
{
    public class ProvisioningSourceComment
    {
        /// <summary>
        /// isSourceComment matches on this prefix to find earlier comments, so changing it leaves
        /// comments already written under the old prefix unremoved.
        /// </summary>
        private const string COMMENT_START = "source: ";

        private enum CommentPlacement
        {
            Before,
            Inside
        }

        public static void AddSourceComment(XmlNode node, StorageLevel level, int sourceKey)
        {
            string sourceInformation = buildSourceMessageWithKey(level, sourceKey);

            addSourceComment(node, sourceInformation, CommentPlacement.Inside);
        }

        public static void AddApplicationParameterArgumentsSourceComment(XmlNode node, StorageLevel level, int sourceKey)
        {
            string sourceInformation = buildSourceMessageWithKey(level, sourceKey);

            addSourceComment(node, sourceInformation, CommentPlacement.Before);
        }

        public static void AddSourceCommentToChildNodes(XmlNode parentNode, string sourceMessage)
        {
            // Only direct children are visited, and each gets its own comment. Children that are
            // themselves comments are skipped by addSourceComment.
            foreach (XmlNode node in parentNode.ChildNodes)
            {
                addSourceComment(node, sourceMessage, CommentPlacement.Inside);
            }
        }

        public static void AddSourceCommentToChildNodes(XmlNode parentNode, StorageLevel level, int sourceKey)
        {
            string sourceInformation = buildSourceMessageWithKey(level, sourceKey);

            AddSourceCommentToChildNodes(parentNode, sourceInformation);
        }

        private static void addSourceComment(XmlNode node, string sourceInformation, CommentPlacement commentPlacement)
        {
            // A comment node cannot hold children, so appending or prepending to it would fail.
            if (node is XmlComment)
            {
                return;
            }

            XmlComment commentNode = createXMLComment(node, sourceInformation);

            if (commentPlacement == CommentPlacement.Inside)
            {
                // Clearing first keeps a single source comment per node, so repeated calls replace
                // the comment rather than stack up.
                removeExistingSourceComments(node);
                node.PrependChild(commentNode);
            }
            else // must be CommentPlacement.Before
            {
                // Nothing is removed here, so each call adds another comment at the end.
                node.AppendChild(commentNode);
            }
        }

        private static XmlComment createXMLComment(XmlNode node, string sourceInformation)
        {
            string comment = $"{COMMENT_START}{sourceInformation}";

            // The node must belong to a document, because the comment is created through
            // OwnerDocument.
            return node.OwnerDocument.CreateComment(comment);
        }

        private static string buildSourceMessageWithKey(StorageLevel level, int sourceKey)
        {
            // The level prints by its enum name, so key 7 gives "<name> Key 7", which becomes
            // "source: <name> Key 7".
            return $"{level} Key {sourceKey}";
        }

        private static void removeExistingSourceComments(XmlNode node)
        {
            int childNodeIndex = 0;

            // Count is re-read on every pass, and the index stays put after a removal because the
            // later children shift down into that slot.
            while (childNodeIndex < node.ChildNodes.Count)
            {
                XmlNode childNode = node.ChildNodes[childNodeIndex];
                if (childNode is XmlComment && isSourceComment(childNode.Value))
                {
                    node.RemoveChild(childNode);
                }
                else
                {
                    childNodeIndex++;
                }
            }
        }

        private static bool isSourceComment(string nodeValue)
        {
            // Empty or null comment text never counts as a source comment.
            if (string.IsNullOrEmpty(nodeValue))
            {
                return false;
            }

            return nodeValue.StartsWith(COMMENT_START);
        }
    }
}
