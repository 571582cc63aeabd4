/*
 * Describes one column of a stats list: header title, picture path, x position, text anchor, width
 * and field type. The constructor copies each argument into the matching field, and income is
 * false when omitted.
 */
using System;
using UnityEngine;

public class StatsData {
    public string title;
    public string picPath;
    public int xPos;
    public TextAnchor align;
    public int width;
    public StatisticsListField.Type fieldType;
    public bool income;

    public StatsData(string header, string picture, int position, TextAnchor textAlignment, int width, StatisticsListField.Type fieldType, bool income = false) {
        this.title = header;
        this.picPath = picture;
        this.xPos = position;
        this.align = textAlignment;
        this.width = width;
        this.fieldType = fieldType;
        this.income = income;
    }

}
