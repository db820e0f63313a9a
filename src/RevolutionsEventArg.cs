/*
 * Carries the completed revolution count that Rope passes with FullRevolution.
 */
using System;

public class RevolutionsEventArg : EventArgs {
    public int Data;

    public RevolutionsEventArg(int revolutions){
        Data = revolutions;
    }
}
