/*
 * Computes the edit distance between two strings, the fewest single-character inserts, deletes or
 * substitutions that turn one into the other, by filling a table row by row.
 */
using System;
using System.Linq;

namespace Spark.Utils.Algorithms {
    public static class StringAlgorithms {

        /// <summary>
        /// This algorithm is useful in finding similar words for a given word.
        /// </summary>
        public static int LevenshteinDistance(String s1, String s2) {
            int aLen = (s1 == null ? 0 : s1.Length);
            int bLen = (s2 == null ? 0 : s2.Length);

            // A null or empty string counts as length zero, so the result is the other string's
            // length, and two nulls give 0.
            if (aLen == 0) return bLen;
            if (bLen == 0) return aLen;

            int[,] matrix = new int[aLen + 1, bLen + 1];

            for (int i = 0; i <= aLen; matrix[i, 0] = i++) ;
            for (int j = 0; j <= bLen; matrix[0, j] = j++) ;

            for (int i = 1; i <= aLen; i++)
                for (int j = 1; j <= bLen; j++) {
                    int cost = (s2[j - 1] == s1[i - 1]) ? 0 : 1;
                    // Each cell takes the cheapest of deleting, inserting or substituting; for
                    // "cat" and "cut" only the middle letter differs, giving 1.
                    matrix[i, j] = Math.Min(Math.Min(matrix[i - 1, j] + 1, matrix[i, j - 1] + 1), matrix[i - 1, j - 1] + cost);
                }
            return matrix[aLen, bLen];
        }

    }
}
