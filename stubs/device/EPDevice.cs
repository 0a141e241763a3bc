namespace EPDevice { }
