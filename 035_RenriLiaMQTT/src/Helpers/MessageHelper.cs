/*
 * Decides whether a published MQTT topic is matched by a subscription filter. It compares
 * '/'-separated levels, where '+' matches any one level and '#' matches any remaining levels.
 * Exact string equality returns true before any splitting.
 */
using System;

namespace RenriLia.MQTT.Helpers
{
    public class MessageHelper
    {
        public static bool CompareTopics(string publishedTopic, string subscribedTopic)
        {
            if (publishedTopic == subscribedTopic)
            {
                return true;
            }

            var publishedLevels = publishedTopic.Split('/');
            var subscribedLevels = subscribedTopic.Split('/');

            int publishedDepth = publishedLevels.Length;
            int subscribedDepth = subscribedLevels.Length;

            // A '#' is treated as standing in the last level of the filter. The levels before it
            // must match exactly or be '+'. It also matches the parent level ("home/#" matches "home").
            if (publishedDepth >= subscribedDepth - 1 && subscribedTopic.Contains('#'))
            {
                // Index of the filter's last level, which the loop below skips. For "home/+/#"
                // against "home/kitchen/temp" it is 2: level 0 is equal and level 1 is '+', so the
                // result is true.
                int manyLevelMonitoringPosition = subscribedDepth - 1;

                // A filter of just "#" has no levels to check and matches every topic.
                if (manyLevelMonitoringPosition == 0)
                {
                    return true;
                }

                bool topicIdenticallyBool = false;
                for (int i = 0; i < manyLevelMonitoringPosition; i++)
                {
                    topicIdenticallyBool = subscribedLevels[i].Equals(publishedLevels[i]);

                    if (!topicIdenticallyBool)
                    {
                        topicIdenticallyBool = subscribedLevels[i].Equals("+");

                        if (!topicIdenticallyBool) break;
                    }
                }
            
                return topicIdenticallyBool;
            }

            // Without '#', the depths must be equal and every level must be identical or '+'. For
            // example, "a/+/c" matches "a/b/c" but not "a/b".
            if (publishedDepth == subscribedDepth)
            {
                bool topicIdenticallyBool = false;

                for (int i = 0; i < subscribedDepth; i++)
                {
                    topicIdenticallyBool = subscribedLevels[i].Equals(publishedLevels[i]);

                    if (!topicIdenticallyBool)
                    {
                        topicIdenticallyBool = subscribedLevels[i].Equals("+");

                        if (!topicIdenticallyBool) break;
                    }
                }

                return topicIdenticallyBool;
            }

            return false;
        }
    }
}
