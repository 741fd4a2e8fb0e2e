global using xw = ResourceStrings2;
