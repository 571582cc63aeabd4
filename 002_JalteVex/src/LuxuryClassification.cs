/*
 * Serializable luxury grades from inferior (0) up to superior (4).
 */
using System;

[Serializable]
public enum LuxuryClassification
{
    inferior,
    poor,
    normal,
    posh,
    superior
}
